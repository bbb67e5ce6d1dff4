/*
 * Caches exchanged tokens per client name. Reads and deletes also take the request parameters,
 * while SetAsync takes only the token.
 */
using Privifen.Identity.Communication.Authentication.TokenExchange.Models;

namespace Privifen.Identity.Communication.Authentication.TokenExchange;

internal interface ITokenExchangeTokenCache
{
    Task SetAsync(string clientName, TokenExchangeToken token, CancellationToken cancellationToken);

    Task<TokenExchangeToken?> GetAsync(
        string clientName,
        TokenExchangeTokenRequestParameters requestParameters,
        CancellationToken cancellationToken);

    Task DeleteAsync(
        string clientName,
        TokenExchangeTokenRequestParameters requestParameters,
        CancellationToken cancellationToken);

    /// <summary>
    /// Exposes the string key that a client name and request parameters map to.
    /// </summary>
    string GenerateCacheKey(string clientName, TokenExchangeTokenRequestParameters requestParameters);
}
