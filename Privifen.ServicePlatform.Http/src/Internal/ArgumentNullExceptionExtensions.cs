using System.Runtime.CompilerServices;

namespace Privifen.ServicePlatform.Http.Internal;

/// <summary>
/// Provides extension methods for working with <see cref="ArgumentNullException"/>.
/// </summary>
internal static class ArgumentNullExceptionExtensions
{
    /// <summary>
    /// Throws an <see cref="ArgumentNullException"/> if <paramref name="value"/> is <see langword="null"/>.
    /// </summary>
    /// <param name="value">The value whose validity to check.</param>
    /// <param name="paramName">The name of the parameter associated with <paramref name="value"/>.</param>
    /// <exception cref="ArgumentNullException">The <paramref name="value"/> is <see langword="null"/>.</exception>
    public static void ThrowIfNull(this object? value, [CallerArgumentExpression(nameof(value))] string? paramName = null)
    {
        // The parameter is object?, so a value type argument boxes to non-null and never throws. A
        // Nullable<T> without a value boxes to null and does throw.
        if (value == null)
        {
            // Uses the framework's default message, with only the parameter name supplied.
            throw new ArgumentNullException(paramName);
        }
    }
}
