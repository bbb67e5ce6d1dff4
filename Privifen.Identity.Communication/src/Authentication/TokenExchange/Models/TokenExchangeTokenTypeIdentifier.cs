namespace Privifen.Identity.Communication.Authentication.TokenExchange.Models;

/// <summary>
/// Identifier is sent as the requested token type. Equality is by reference, so compare Identifier.
/// The public constructor allows other values, but not null.
/// </summary>
public class TokenExchangeTokenTypeIdentifier(string identifier)
{
    /// <summary>
    /// Use this to request an impersonation token
    /// </summary>
    public static readonly TokenExchangeTokenTypeIdentifier ImpersonationAccessToken = new("urn:ietf:params:oauth:token-type:access_token:impersonation");
    /// <summary>
    /// Use this to request a delegation token
    /// </summary>
    public static readonly TokenExchangeTokenTypeIdentifier DelegationAccessToken = new("urn:ietf:params:oauth:token-type:access_token:delegation");
    /// <summary>
    /// Used in exchanging offline tokens for refresh tokens
    /// </summary>
    public static readonly TokenExchangeTokenTypeIdentifier VersionUpgradeAccessToken = new("urn:ietf:params:oauth:token-type:access_token:version_upgrade");

    /// <summary>
    /// The string identifier, as-is
    /// </summary>
    public string Identifier { get; } = identifier ?? throw new ArgumentNullException(nameof(identifier));
}
