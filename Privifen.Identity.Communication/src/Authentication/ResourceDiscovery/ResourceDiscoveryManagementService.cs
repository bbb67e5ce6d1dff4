/*
 * Maps a request URI to the resource it belongs to, using a discovery document held in a cache. On
 * a cache miss, the document is fetched once through the endpoint service under a lock and then
 * stored. Its records are then scanned for a base URI that prefixes the request URI. The cache is
 * not keyed by client, so whichever clientName triggers the fetch supplies the document for all
 * later lookups.
 */
using Privifen.Identity.AppRegistration.Models;
using Privifen.Identity.Communication.Internal;

namespace Privifen.Identity.Communication.Authentication.ResourceDiscovery;

internal class ResourceDiscoveryManagementService : IResourceDiscoveryManagementService
{
    /// <summary>
    /// Because this is static, at most one fetch runs at a time across all instances, not per
    /// instance or per client.
    /// </summary>
    private static readonly SemaphoreSlim Sync = new(1, 1);

    private readonly IResourceDiscoveryCache resourceDiscoveryCache;
    private readonly IResourceDiscoveryEndpointService resourceDiscoveryEndpointService;

    public ResourceDiscoveryManagementService(
        IResourceDiscoveryCache resourceDiscoveryCache,
        IResourceDiscoveryEndpointService resourceDiscoveryEndpointService)
    {
        this.resourceDiscoveryCache = resourceDiscoveryCache ?? throw new ArgumentNullException(nameof(resourceDiscoveryCache));
        this.resourceDiscoveryEndpointService = resourceDiscoveryEndpointService ?? throw new ArgumentNullException(nameof(resourceDiscoveryEndpointService));
    }

    public async Task<ResourceLookupResult> LookupResourceByRequestUriAsync(
        string clientName,
        string requestUri,
        CancellationToken cancellationToken)
    {
        if (string.IsNullOrWhiteSpace(clientName))
        {
            throw new ArgumentException("Value cannot be null or whitespace.", nameof(clientName));
        }

        if (string.IsNullOrWhiteSpace(requestUri))
        {
            throw new ArgumentException("Value cannot be null or whitespace.", nameof(requestUri));
        }

        var document = await resourceDiscoveryCache.GetDocumentAsync(cancellationToken)
            .ConfigureAwait(false);

        if (document == null)
        {
            await Sync.WaitAsync(cancellationToken)
                .ConfigureAwait(false);

            try
            {
                // The cache is checked again after the wait because a caller that held the lock
                // may have stored the document meanwhile, which avoids a second fetch.
                document = await resourceDiscoveryCache.GetDocumentAsync(cancellationToken)
                    .ConfigureAwait(false);

                if (document == null)
                {
                    var endpointResult = await resourceDiscoveryEndpointService.RequestDocumentAsync(clientName, cancellationToken)
                        .ConfigureAwait(false);

                    // A failed fetch caches nothing and still releases the lock, so the next
                    // lookup tries again. The exception becomes this lookup's result instead of
                    // being thrown.
                    if (endpointResult.Failed)
                    {
                        return endpointResult.Error;
                    }

                    document = endpointResult.Value;

                    await resourceDiscoveryCache.SetDocumentAsync(document, cancellationToken)
                        .ConfigureAwait(false);
                }
            }
            finally
            {
                Sync.Release();
            }
        }

        // The first record and base URI in document order win, so overlapping bases depend on that
        // order. The test is a case-insensitive string prefix, so base "a/b" matches "A/B/c".
        foreach (var record in document.Records)
        {
            foreach (var baseUri in record.BaseUris)
            {
                if (requestUri.StartsWith(baseUri, StringComparison.OrdinalIgnoreCase))
                {
                    return record.Resource;
                }
            }
        }

        // When nothing matches, the cast sends null through the conversion from a string, not the
        // one from an Exception.
        return (string?)null;
    }
}
