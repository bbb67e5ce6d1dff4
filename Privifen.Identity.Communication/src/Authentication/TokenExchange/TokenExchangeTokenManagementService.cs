/*
 * Returns a usable exchanged token for a client and parameter set, preferring the cache, then a
 * refresh, then a fresh exchange. A quick unlocked cache check serves still-valid tokens;
 * otherwise work runs under the synchronization keyed by the cache key, so concurrent callers for
 * the same key share one endpoint round trip. New tokens are cached, and endpoint failures come
 * back as a failed result.
 */
using Privifen.Identity.Communication.Authentication.TokenExchange.Models;
using Privifen.Identity.Communication.Internal;
using Microsoft.Extensions.Logging;

namespace Privifen.Identity.Communication.Authentication.TokenExchange;

internal class TokenExchangeTokenManagementService(
    ITokenExchangeTokenRequestSynchronization sync,
    ITokenExchangeTokenEndpointService endpointService,
    ITokenExchangeTokenCache cache,
    ILogger<TokenExchangeTokenManagementService> logger) : ITokenExchangeTokenManagementService
{
    /// <summary>
    /// A cached token is reused only while it expires more than five minutes from now; one with
    /// four minutes left is refreshed instead.
    /// </summary>
    private const int TokenBufferMinutes = 5;

    private readonly ITokenExchangeTokenRequestSynchronization sync = sync ?? throw new ArgumentNullException(nameof(sync));
    private readonly ITokenExchangeTokenEndpointService endpointService = endpointService ?? throw new ArgumentNullException(nameof(endpointService));
    private readonly ITokenExchangeTokenCache cache = cache ?? throw new ArgumentNullException(nameof(cache));
    private readonly ILogger<TokenExchangeTokenManagementService> logger = logger ?? throw new ArgumentNullException(nameof(logger));

    public async Task<TokenExchangeTokenResult> GetAccessTokenAsync(string clientName, TokenExchangeTokenRequestParameters requestParameters, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(clientName);
        ArgumentNullException.ThrowIfNull(requestParameters);

        TokenExchangeToken? token = await cache.GetAsync(clientName, requestParameters, cancellationToken).ConfigureAwait(false);
        if (token is not null)
        {
            if (token.Expiration > DateTimeOffset.UtcNow.AddMinutes(TokenBufferMinutes))
            {
                return token;
            }
        }

        // The callback captures this caller's cancellation token; callers joining the same
        // in-flight work share the first caller's token and result.
        Result<TokenExchangeToken, Exception> syncResult = await sync.SynchronizeAsync(
            cache.GenerateCacheKey(clientName, requestParameters),
            async () =>
            {
                // Checked again here, since a caller finishing after this one's first check may
                // have stored a fresh token.
                token = await cache.GetAsync(clientName, requestParameters, cancellationToken).ConfigureAwait(false);
                if (token is not null)
                {
                    if (token.Expiration > DateTimeOffset.UtcNow.AddMinutes(TokenBufferMinutes))
                    {
                        return token;
                    }
                }

                // A stale cached token with a refresh token is refreshed first; an expired token
                // without one skips straight to a new exchange.
                if (token?.RefreshToken is not null)
                {
                    Result<TokenExchangeToken, Exception> refreshTokenResult = await endpointService.RefreshTokenAsync(clientName, token, cancellationToken)
                        .ConfigureAwait(false);

                    if (refreshTokenResult.Succeeded)
                    {
                        await cache.SetAsync(clientName, refreshTokenResult.Value, cancellationToken).ConfigureAwait(false);
                        return refreshTokenResult.Value;
                    }

                    // A failed refresh is not returned: the stale entry is removed and a full
                    // exchange is attempted instead.
                    logger.LogWarning(refreshTokenResult.Error, "Failed to refresh token. Attempting to request a new token.");
                    await cache.DeleteAsync(clientName, requestParameters, cancellationToken).ConfigureAwait(false);
                }

                Result<TokenExchangeToken, Exception> requestTokenResult = await endpointService.RequestTokenAsync(clientName, requestParameters, cancellationToken)
                    .ConfigureAwait(false);

                // Exchange failures are returned without caching anything.
                if (requestTokenResult.Failed)
                {
                    return requestTokenResult.Error;
                }

                await cache.SetAsync(clientName, requestTokenResult.Value, cancellationToken).ConfigureAwait(false);
                return requestTokenResult.Value;
            }).ConfigureAwait(false);

        // The conditional is target-typed, so each branch goes through the implicit conversions of
        // the result type.
        return syncResult.Succeeded ? syncResult.Value : syncResult.Error;
    }

    public Task DeleteAccessTokenAsync(string clientName, TokenExchangeTokenRequestParameters requestParameters, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(clientName);
        ArgumentNullException.ThrowIfNull(requestParameters);

        return cache.DeleteAsync(clientName, requestParameters, cancellationToken);
    }
}
