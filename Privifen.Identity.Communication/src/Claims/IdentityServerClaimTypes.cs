namespace Privifen.Identity.Communication.Claims;

/// <summary>
///     Defines IdentityServer specific claims.
/// </summary>
public static class IdentityServerClaimTypes
{
    /// <summary>
    ///     This claim type is used for returning the type of the token that was used to form an access token.
    /// </summary>
    public const string TokenExchangeTokenType = "token_exchange_type";

    /// <summary>
    ///     This claim type is used for returning what access token data model version the access token is representing.
    /// </summary>
    public const string TokenVersion = "ver";

    /// <summary>
    ///     This claim type represents an original client's subject, used for the client credentials grant type.
    /// </summary>
    public const string ClientSubject = "client_sub";

    /// <summary>
    ///     Gets all claim types defined by this type.
    /// </summary>
    internal static IReadOnlyCollection<string> All =>
    [
        TokenExchangeTokenType,
        TokenVersion,
        ClientSubject,
    ];
}
