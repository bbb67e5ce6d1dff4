using Privifen.Identity.Communication.Authentication.TokenExchange.Models;
using Microsoft.Extensions.Caching.Memory;

namespace Privifen.Identity.Communication.Authentication.TokenExchange;

/// <summary>
/// Keeps exchanged tokens in the shared <see cref="IMemoryCache"/> until they expire. The key is
/// built from the client name and the parameter values, since the parameters class compares by
/// reference.
/// </summary>
internal class TokenExchangeTokenCache(IMemoryCache memoryCache) : ITokenExchangeTokenCache
{
    private const string CacheKeyPrefix = "Privifen.Identity.Communication.TokenExchangeTokenCache";

    private readonly IMemoryCache memoryCache = memoryCache ?? throw new ArgumentNullException(nameof(memoryCache));

    public Task SetAsync(string clientName, TokenExchangeToken token, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(token);

        memoryCache.Set(GenerateCacheKey(clientName, token.RequestParameters), token, token.Expiration);

        return Task.CompletedTask;
    }

    public Task<TokenExchangeToken?> GetAsync(string clientName, TokenExchangeTokenRequestParameters requestParameters, CancellationToken cancellationToken)
    {
        return Task.FromResult(memoryCache.TryGetValue(GenerateCacheKey(clientName, requestParameters), out TokenExchangeToken? token) ? token : null);
    }

    public Task DeleteAsync(string clientName, TokenExchangeTokenRequestParameters requestParameters, CancellationToken cancellationToken)
    {
        memoryCache.Remove(GenerateCacheKey(clientName, requestParameters));

        return Task.CompletedTask;
    }

    public string GenerateCacheKey(string clientName, TokenExchangeTokenRequestParameters requestParameters)
    {
        ArgumentNullException.ThrowIfNull(clientName);
        ArgumentNullException.ThrowIfNull(requestParameters);

        return string.Join("::",
            CacheKeyPrefix,
            clientName,
            requestParameters.Subject,
            requestParameters.ClientId,
            requestParameters.SubjectToken,
            requestParameters.SubjectActor,
            requestParameters.Scope,
            requestParameters.Resource,
            requestParameters.RequestedTokenType.Identifier);
    }
}
