/*
 * Obtains exchanged tokens, either new for the given request parameters or by refreshing an
 * existing token. Both return a Result whose error side is an Exception.
 */
using Privifen.Identity.Communication.Authentication.TokenExchange.Models;
using Privifen.Identity.Communication.Internal;

namespace Privifen.Identity.Communication.Authentication.TokenExchange;

internal interface ITokenExchangeTokenEndpointService
{
    Task<Result<TokenExchangeToken, Exception>> RequestTokenAsync(
        string clientName,
        TokenExchangeTokenRequestParameters requestParameters,
        CancellationToken cancellationToken);

    Task<Result<TokenExchangeToken, Exception>> RefreshTokenAsync(
        string clientName,
        TokenExchangeToken token,
        CancellationToken cancellationToken);
}
