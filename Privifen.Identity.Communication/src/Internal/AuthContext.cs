namespace Privifen.Identity.Communication.Internal;

/// <summary>
/// Lets a caller mark the code it runs as not acting for the current request's user. The mark
/// flows with the async calls made inside the scope and is lifted when the scope is disposed.
/// </summary>
internal static class AuthContext
{
    private static readonly AsyncLocal<string?> IgnoreRequestContextReason = new();

    /// <summary>
    /// True while a scope from <see cref="IgnoreRequestContextBecause"/> is open in this async flow.
    /// </summary>
    internal static bool IsRequestContextIgnored => IgnoreRequestContextReason.Value is not null;

    /// <summary>
    /// Ignores the request context until the returned scope is disposed.
    /// </summary>
    internal static IDisposable IgnoreRequestContextBecause(string reason)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(reason);

        string? previous = IgnoreRequestContextReason.Value;
        IgnoreRequestContextReason.Value = reason;
        return new Scope(previous);
    }

    private sealed class Scope(string? previous) : IDisposable
    {
        public void Dispose() => IgnoreRequestContextReason.Value = previous;
    }
}
