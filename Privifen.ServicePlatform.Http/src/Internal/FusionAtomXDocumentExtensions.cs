using System.Xml.Linq;

namespace Privifen.ServicePlatform.Http.Internal;

/// <summary>
/// Provides extension methods for working with Fusion Atom extended <see cref="XDocument"/> objects.
/// </summary>
internal static class FusionAtomXDocumentExtensions
{
    /// <summary>
    /// Gets the root Fusion Atom extended ETag value of the <see cref="XDocument"/>.
    /// </summary>
    /// <param name="entryXml">The <see cref="XDocument"/> whose Fusion Atom extended ETag value to get.</param>
    /// <returns>Gets the root Fusion Atom extended ETag value of the <see cref="XDocument"/>.</returns>
    public static string? ETag(this XDocument entryXml)
    {
        ArgumentNullExceptionExtensions.ThrowIfNull(entryXml, nameof(entryXml));

        // Only the root element's attribute is read; an etag on nested elements is ignored.
        // Returns null when there is no root or no namespaced etag.
        return entryXml.Root?.Attribute(Constants.FusionAtom.Attributes.ETag)?.Value;
    }

    /// <summary>
    /// Gets all the <see cref="Constants.FusionAtom.Elements.Link"/> <see cref="XElement"/> objects in the <see cref="XDocument"/>.
    /// </summary>
    /// <param name="entryXml">The <see cref="XDocument"/> whose <see cref="Constants.FusionAtom.Elements.Link"/> <see cref="XElement"/> objects to get.</param>
    /// <returns>Gets all the <see cref="Constants.FusionAtom.Elements.Link"/> <see cref="XElement"/> objects in the <see cref="XDocument"/>.</returns>
    public static IEnumerable<XElement>? Links(this XDocument entryXml)
    {
        ArgumentNullExceptionExtensions.ThrowIfNull(entryXml, nameof(entryXml));

        // Only direct children of the root are returned, so links inside nested entries are left
        // out. Returns null, not an empty sequence, when the document has no root.
        return entryXml.Root?.Elements(Constants.FusionAtom.Elements.Link);
    }

    /// <summary>
    /// Gets the first <see cref="XElement"/> whose <see cref="Constants.FusionAtom.Attributes.Rel"/>
    /// <see cref="XAttribute"/> value matches the specified <c>rel</c> value.
    /// </summary>
    /// <param name="elements">The <see cref="XElement"/> objects to evaluate.</param>
    /// <param name="rel">The <c>rel</c> value to search for in <see cref="Constants.FusionAtom.Attributes.Rel"/>
    /// <see cref="XAttribute"/>s.</param>
    /// <param name="stringComparison">The <see cref="StringComparison"/> to use when comparing <see cref="Constants.FusionAtom.Attributes.Rel"/>
    /// <see cref="XAttribute"/> values against <paramref name="rel"/>.</param>
    /// <returns>The first <see cref="XElement"/> whose <see cref="Constants.FusionAtom.Attributes.Rel"/>
    /// <see cref="XAttribute"/> value matches the specified <c>rel</c> value.</returns>
    public static XElement? AtRelFirstOrDefault(this IEnumerable<XElement> elements, string? rel,
        StringComparison stringComparison = StringComparison.OrdinalIgnoreCase)
    {
        ArgumentNullExceptionExtensions.ThrowIfNull(elements, nameof(elements));
        // A blank rel throws instead of quietly finding nothing.
        ArgumentExceptionExtensions.ThrowIfNullOrWhiteSpace(rel, nameof(rel));

        // The unqualified "rel" attribute is read. Elements without it are skipped through "??
        // false". With the default OrdinalIgnoreCase, "Self" matches "self".
        return elements.FirstOrDefault(el =>
            el.Attribute(Constants.FusionAtom.Attributes.Rel)?.Value.Equals(rel, stringComparison) ?? false);
    }

    /// <summary>
    /// Gets the <see cref="XElement"/> <see cref="Constants.FusionAtom.Attributes.Href"/>
    /// or <see cref="Constants.FusionAtom.Attributes.Src"/> <see cref="XAttribute.Value"/>.
    /// </summary>
    /// <param name="element">
    /// The <see cref="XElement"/> whose <see cref="Constants.FusionAtom.Attributes.Href"/>
    /// or <see cref="Constants.FusionAtom.Attributes.Src"/> <see cref="XAttribute.Value"/>
    /// to return.
    /// </param>
    /// <returns>
    /// The <see cref="XElement"/> <see cref="Constants.FusionAtom.Attributes.Href"/>
    /// or <see cref="Constants.FusionAtom.Attributes.Src"/> <see cref="XAttribute.Value"/>.
    /// </returns>
    public static string? Address(this XElement element)
    {
        ArgumentNullExceptionExtensions.ThrowIfNull(element, nameof(element));

        // href wins whenever it is present, even when empty (giving ""). src is used only when
        // href is absent, and null comes back if neither exists.
        return element.Attribute(Constants.FusionAtom.Attributes.Href)?.Value ?? element.Attribute(Constants.FusionAtom.Attributes.Src)?.Value;
    }

    /// <summary>
    /// Gets the Fusion Atom entry XML documents that make up the Fusion Atom feed XML document.
    /// </summary>
    /// <param name="feedXml">The feed XML document whose entry XML documents to return.</param>
    /// <returns>The Fusion Atom entry XML documents that make up the Fusion Atom feed XML document.</returns>
    public static IEnumerable<XDocument> FeedEntries(this XDocument feedXml)
    {
        ArgumentNullExceptionExtensions.ThrowIfNull(feedXml, nameof(feedXml));

        // Each entry element already has a parent, so the new XDocument holds a copy, and edits to
        // it leave feedXml unchanged. Select is deferred, so every enumeration copies again. A
        // document without a root yields an empty sequence.
        return feedXml.Root?.Elements(Constants.FusionAtom.Elements.Entry).Select(entryEl => new XDocument(entryEl)) ?? Enumerable.Empty<XDocument>();
    }
}
