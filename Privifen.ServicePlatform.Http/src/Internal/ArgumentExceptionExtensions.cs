using System.Runtime.CompilerServices;

namespace Privifen.ServicePlatform.Http.Internal;

/// <summary>
/// Provides extension methods for working with <see cref="ArgumentException"/>.
/// </summary>
internal static class ArgumentExceptionExtensions
{
    /// <summary>
    /// Throws an <see cref="ArgumentException"/> if <paramref name="value"/> is <see langword="null"/> or whitespace.
    /// </summary>
    /// <param name="value">The value whose validity to check.</param>
    /// <param name="paramName">The name of the parameter associated with <paramref name="value"/>.</param>
    /// <exception cref="ArgumentException">The <paramref name="value"/>
    /// is <see langword="null"/> or whitespace.</exception>
    public static void ThrowIfNullOrWhiteSpace(this string? value, [CallerArgumentExpression(nameof(value))] string? paramName = null)
    {
        // Null, empty and whitespace-only strings such as " \t" all throw here.
        if (string.IsNullOrWhiteSpace(value))
        {
            // If paramName is null, the exception carries no parameter name.
            throw new ArgumentException("Cannot be null or whitespace.", paramName);
        }
    }

    /// <summary>
    /// Throws an <see cref="ArgumentException"/> if <paramref name="value"/> is <see cref="Guid.Empty"/>.
    /// </summary>
    /// <param name="value">The value whose validity to check.</param>
    /// <param name="paramName">The name of the parameter associated with <paramref name="value"/>.</param>
    /// <exception cref="ArgumentException">The <paramref name="value"/> is <see cref="Guid.Empty"/>.</exception>
    public static void ThrowIfEmptyGuid(this Guid value, [CallerArgumentExpression(nameof(value))] string? paramName = null)
    {
        // Only Guid.Empty is rejected. Every other Guid passes.
        if (value == Guid.Empty)
        {
            throw new ArgumentException("Cannot be empty Guid.", paramName);
        }
    }

    /// <summary>
    /// Throws an <see cref="ArgumentException"/> if <paramref name="value"/> is <see langword="null"/> or whitespace.
    /// </summary>
    /// <param name="value">The value whose validity to check.</param>
    /// <param name="paramName">The name of the parameter associated with <paramref name="value"/>.</param>
    /// <exception cref="ArgumentException">The <paramref name="value"/>
    /// is <see langword="null"/> or whitespace.</exception>
    public static void ThrowIfMissingSelfLink(this string? value, [CallerArgumentExpression(nameof(value))] string? paramName = null)
    {
        // A whitespace-only href counts as missing, just like an absent self link.
        if (string.IsNullOrWhiteSpace(value))
        {
            // The element, rel and attribute names come from Constants, so this message reads the
            // same as the Uri overload's.
            throw new ArgumentException($"Entry XML must contain a root '{Constants.FusionAtom.Elements.Link}' element "
                + $"with the '{Constants.FusionAtom.Rels.Self}' '{Constants.FusionAtom.Attributes.Rel}' attribute with an "
                + $"'{Constants.FusionAtom.Attributes.Href}' attribute value that is not null or whitespace.", paramName);
        }
    }

    /// <summary>
    /// Throws an <see cref="ArgumentException"/> if <paramref name="value"/> is <see langword="null"/>.
    /// </summary>
    /// <param name="value">The value whose validity to check.</param>
    /// <param name="paramName">The name of the parameter associated with <paramref name="value"/>.</param>
    /// <exception cref="ArgumentException">The <paramref name="value"/> is <see langword="null"/>.</exception>
    [CLSCompliant(false)]
    public static void ThrowIfMissingSelfLink(this Uri? value, [CallerArgumentExpression(nameof(value))] string? paramName = null)
    {
        // Only null is checked. A non-null Uri passes without its content being inspected, even
        // though the message mentions whitespace.
        if (value == null)
        {
            // The text matches the string overload, so callers get one message whether the href
            // was read as text or as a Uri.
            throw new ArgumentException($"Entry XML must contain a root '{Constants.FusionAtom.Elements.Link}' element "
                + $"with the '{Constants.FusionAtom.Rels.Self}' '{Constants.FusionAtom.Attributes.Rel}' attribute with an "
                + $"'{Constants.FusionAtom.Attributes.Href}' attribute value that is not null or whitespace.", paramName);
        }
    }

    /// <summary>
    /// Throws an <see cref="ArgumentException"/> if <paramref name="value"/> is <see langword="null"/> or whitespace.
    /// </summary>
    /// <param name="value">The value whose validity to check.</param>
    /// <param name="paramName">The name of the parameter associated with <paramref name="value"/>.</param>
    /// <exception cref="ArgumentException">The <paramref name="value"/>
    /// is <see langword="null"/> or whitespace.</exception>
    public static void ThrowIfMissingEditLink(this string? value, [CallerArgumentExpression(nameof(value))] string? paramName = null)
    {
        // A whitespace-only href counts as a missing edit link.
        if (string.IsNullOrWhiteSpace(value))
        {
            // This is the same message shape as the self link checks, naming the "edit" rel
            // instead.
            throw new ArgumentException($"Entry XML must contain a root '{Constants.FusionAtom.Elements.Link}' element "
                + $"with the '{Constants.FusionAtom.Rels.Edit}' '{Constants.FusionAtom.Attributes.Rel}' attribute with an "
                + $"'{Constants.FusionAtom.Attributes.Href}' attribute value that is not null or whitespace.", paramName);
        }
    }

    /// <summary>
    /// Throws an <see cref="ArgumentException"/> if <paramref name="value"/> is <see langword="null"/>.
    /// </summary>
    /// <param name="value">The value whose validity to check.</param>
    /// <param name="paramName">The name of the parameter associated with <paramref name="value"/>.</param>
    /// <exception cref="ArgumentException">The <paramref name="value"/> is <see langword="null"/>.</exception>
    [CLSCompliant(false)]
    public static void ThrowIfMissingEditLink(this Uri? value, [CallerArgumentExpression(nameof(value))] string? paramName = null)
    {
        // Only null is rejected here. The Uri's value is not examined.
        if (value == null)
        {
            // Kept identical to the string overload's message for the edit link.
            throw new ArgumentException($"Entry XML must contain a root '{Constants.FusionAtom.Elements.Link}' element "
                + $"with the '{Constants.FusionAtom.Rels.Edit}' '{Constants.FusionAtom.Attributes.Rel}' attribute with an "
                + $"'{Constants.FusionAtom.Attributes.Href}' attribute value that is not null or whitespace.", paramName);
        }
    }

    /// <summary>
    /// Throws an <see cref="ArgumentException"/> if <paramref name="value"/> is <see langword="null"/> or whitespace.
    /// </summary>
    /// <param name="value">The value whose validity to check.</param>
    /// <param name="paramName">The name of the parameter associated with <paramref name="value"/>.</param>
    /// <exception cref="ArgumentException">The <paramref name="value"/>
    /// is <see langword="null"/> or whitespace.</exception>
    public static void ThrowIfMissingEditMediaLink(this string? value, [CallerArgumentExpression(nameof(value))] string? paramName = null)
    {
        // A whitespace-only href counts as a missing edit-media link.
        if (string.IsNullOrWhiteSpace(value))
        {
            // This is the same message shape as the other link checks, naming the "edit-media"
            // rel.
            throw new ArgumentException($"Entry XML must contain a root '{Constants.FusionAtom.Elements.Link}' element "
                + $"with the '{Constants.FusionAtom.Rels.EditMedia}' '{Constants.FusionAtom.Attributes.Rel}' attribute with an "
                + $"'{Constants.FusionAtom.Attributes.Href}' attribute value that is not null or whitespace.", paramName);
        }
    }

    /// <summary>
    /// Throws an <see cref="ArgumentException"/> if <paramref name="value"/> is <see langword="null"/>.
    /// </summary>
    /// <param name="value">The value whose validity to check.</param>
    /// <param name="paramName">The name of the parameter associated with <paramref name="value"/>.</param>
    /// <exception cref="ArgumentException">The <paramref name="value"/> is <see langword="null"/>.</exception>
    [CLSCompliant(false)]
    public static void ThrowIfMissingEditMediaLink(this Uri? value, [CallerArgumentExpression(nameof(value))] string? paramName = null)
    {
        // Only null is rejected. Any non-null Uri passes.
        if (value == null)
        {
            // Kept identical to the string overload's message for the edit-media link.
            throw new ArgumentException($"Entry XML must contain a root '{Constants.FusionAtom.Elements.Link}' element "
                + $"with the '{Constants.FusionAtom.Rels.EditMedia}' '{Constants.FusionAtom.Attributes.Rel}' attribute with an "
                + $"'{Constants.FusionAtom.Attributes.Href}' attribute value that is not null or whitespace.", paramName);
        }
    }

    /// <summary>
    /// Throws an <see cref="ArgumentException"/> if <paramref name="value"/> is <see langword="null"/> or whitespace.
    /// </summary>
    /// <param name="value">The value whose validity to check.</param>
    /// <param name="paramName">The name of the parameter associated with <paramref name="value"/>.</param>
    /// <exception cref="ArgumentException">The <paramref name="value"/>
    /// is <see langword="null"/> or whitespace.</exception>
    public static void ThrowIfMissingETagAttribute(this string? value, [CallerArgumentExpression(nameof(value))] string? paramName = null)
    {
        // A blank etag counts as absent, because the message ties the etag to if-match updates of
        // entries.
        if (string.IsNullOrWhiteSpace(value))
        {
            // The message names the namespaced etag attribute, which is the one the lookups read.
            throw new ArgumentException($"Entry XML root element must contain the attribute '{Constants.FusionAtom.Attributes.ETag}' "
                + "with value that is not null or whitespace in order to perform if-match precondition updates to entries.", paramName);
        }
    }
}

/// <summary>
/// Provides the checks of <see cref="ArgumentExceptionExtensions"/> as static members of <see cref="ArgumentException"/>.
/// </summary>
internal static class ArgumentExceptionStaticExtensions
{
    extension(ArgumentException)
    {
        public static void ThrowIfEmptyGuid(Guid value, [CallerArgumentExpression(nameof(value))] string? paramName = null)
            => value.ThrowIfEmptyGuid(paramName);

        public static void ThrowIfMissingSelfLink(Uri? value, [CallerArgumentExpression(nameof(value))] string? paramName = null)
            => value.ThrowIfMissingSelfLink(paramName);

        public static void ThrowIfMissingEditLink(Uri? value, [CallerArgumentExpression(nameof(value))] string? paramName = null)
            => value.ThrowIfMissingEditLink(paramName);

        public static void ThrowIfMissingEditMediaLink(Uri? value, [CallerArgumentExpression(nameof(value))] string? paramName = null)
            => value.ThrowIfMissingEditMediaLink(paramName);

        public static void ThrowIfMissingETagAttribute(string? value, [CallerArgumentExpression(nameof(value))] string? paramName = null)
            => value.ThrowIfMissingETagAttribute(paramName);
    }
}
