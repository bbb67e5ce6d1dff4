/*
 * Lets concurrent callers with the same key share one token fetch: the first caller's callback
 * runs once and callers arriving meanwhile await its task.
 */
using System.Collections.Concurrent;
using Privifen.Identity.Communication.Authentication.TokenExchange.Models;
using Privifen.Identity.Communication.Internal;

namespace Privifen.Identity.Communication.Authentication.TokenExchange;

internal class TokenExchangeTokenRequestSynchronization : ITokenExchangeTokenRequestSynchronization
{
    private readonly ConcurrentDictionary<string, Lazy<Task<Result<TokenExchangeToken, Exception>>>> syncDictionary = new();

    public async Task<Result<TokenExchangeToken, Exception>> SynchronizeAsync(string key, Func<Task<Result<TokenExchangeToken, Exception>>> getToken)
    {
        ArgumentNullException.ThrowIfNull(key);
        ArgumentNullException.ThrowIfNull(getToken);

        try
        {
            // Lazy keeps a discarded GetOrAdd factory from starting a second fetch; removing the
            // entry after each await lets later calls start afresh.
            return await syncDictionary.GetOrAdd(key, _ => new Lazy<Task<Result<TokenExchangeToken, Exception>>>(getToken)).Value.ConfigureAwait(false);
        }
        finally
        {
            syncDictionary.TryRemove(key, out _);
        }
    }
}
