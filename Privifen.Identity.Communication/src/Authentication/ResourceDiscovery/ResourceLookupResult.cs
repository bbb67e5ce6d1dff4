using System.Diagnostics.CodeAnalysis;

namespace Privifen.Identity.AppRegistration.Models;

/// <summary>
/// The resource found for a request address, or the error that stopped the lookup. A successful
/// lookup that matched no base address has a null Value.
/// </summary>
public class ResourceLookupResult
{
    [MemberNotNullWhen(false, nameof(Error))]
    public bool Succeeded { get; init; }

    [MemberNotNullWhen(true, nameof(Error))]
    public bool Failed => !Succeeded;

    public string? Value { get; init; }

    public Exception? Error { get; init; }

    public static ResourceLookupResult Success(string? value) => new() { Value = value, Error = null, Succeeded = true };

    public static ResourceLookupResult Fail(Exception error)
    {
        ArgumentNullException.ThrowIfNull(error);

        return new() { Value = null, Error = error, Succeeded = false };
    }

    public static implicit operator ResourceLookupResult(string? value) => Success(value);
    public static implicit operator ResourceLookupResult(Exception error) => Fail(error);
}
