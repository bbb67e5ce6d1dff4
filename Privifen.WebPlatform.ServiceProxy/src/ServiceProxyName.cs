/*
 * Wraps a proxy name so it can be registered as a DI singleton, gathered as a collection, and
 * compared by value.
 */
using System;

namespace Privifen.WebPlatform.ServiceProxy;

/// <summary>
/// Service for the item/proxy name.
/// </summary>
/// <exception cref="ArgumentException"></exception>
internal sealed class ServiceProxyName(string name) : IEquatable<ServiceProxyName>
{
    /// <summary>
    /// Null or empty names throw here; whitespace-only names pass this check, but AddServiceProxy
    /// rejects them before construction.
    /// </summary>
    public string Name { get; } = string.IsNullOrEmpty(name) ? throw new ArgumentException($"'{nameof(name)}' cannot be null or empty.", nameof(name)) : name;

    /// <inheritdoc/>
    public override string ToString() => Name;

    /// <inheritdoc/>
    public override int GetHashCode() => Name.GetHashCode();

    /// <inheritdoc/>
    public override bool Equals(object? obj) => Equals(obj as ServiceProxyName);

    /// <inheritdoc/>
    public bool Equals(ServiceProxyName? other)
    {
        if (other is null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // The ordinal, case-sensitive comparison means "Accounts" and "accounts" are different
        // names.
        return string.Equals(Name, other.Name, StringComparison.Ordinal);
    }
}
