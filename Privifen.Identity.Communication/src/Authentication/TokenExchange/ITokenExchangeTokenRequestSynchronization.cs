/*
 * Takes a string key and a token-producing delegate, so implementations decide when the delegate
 * runs for that key.
 */
using Privifen.Identity.Communication.Authentication.TokenExchange.Models;
using Privifen.Identity.Communication.Internal;

namespace Privifen.Identity.Communication.Authentication.TokenExchange;

internal interface ITokenExchangeTokenRequestSynchronization
{
    Task<Result<TokenExchangeToken, Exception>> SynchronizeAsync(
        string key,
        Func<Task<Result<TokenExchangeToken, Exception>>> getToken);
}
