/*
 * Holds at most one resource discovery document in the injected memory cache under a fixed key, so
 * instances sharing that cache share the entry; both methods finish synchronously.
 */
using Microsoft.Extensions.Caching.Memory;

namespace Privifen.Identity.Communication.Authentication.ResourceDiscovery;

internal class ResourceDiscoveryCache(IMemoryCache memoryCache) : IResourceDiscoveryCache
{
    private const int CacheLifetimeMinutes = 15;
    private const string CacheKeyPrefix = "Privifen.Identity.Communication.ResourceDiscoveryCache::";
    private const string DocumentCacheKey = $"{CacheKeyPrefix}Document";
    private readonly IMemoryCache memoryCache = memoryCache ?? throw new ArgumentNullException(nameof(memoryCache));

    public Task<ResourceDiscoveryDocument?> GetDocumentAsync(CancellationToken cancellationToken)
    {
        return Task.FromResult(memoryCache.TryGetValue(DocumentCacheKey, out ResourceDiscoveryDocument? document) ? document : null);
    }

    public Task SetDocumentAsync(ResourceDiscoveryDocument document, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(document);

        // Overwrites any earlier document and expires it 15 minutes after this call, regardless of
        // how often it is read.
        memoryCache.Set(DocumentCacheKey, document, TimeSpan.FromMinutes(CacheLifetimeMinutes));

        return Task.CompletedTask;
    }
}
