/*
 * Public entry for exchanged access tokens: it gets a token result for a client name and request
 * parameters, or deletes one for that same pair.
 */
using Privifen.Identity.Communication.Authentication.TokenExchange.Models;

namespace Privifen.Identity.Communication.Authentication.TokenExchange;

public interface ITokenExchangeTokenManagementService
{
    Task<TokenExchangeTokenResult> GetAccessTokenAsync(
        string clientName,
        TokenExchangeTokenRequestParameters requestParameters,
        CancellationToken cancellationToken);

    Task DeleteAccessTokenAsync(
        string clientName,
        TokenExchangeTokenRequestParameters requestParameters,
        CancellationToken cancellationToken);
}
