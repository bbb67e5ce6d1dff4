/*
 * Reads and stores a single resource discovery document; a null read means nothing is cached yet.
 */
namespace Privifen.Identity.Communication.Authentication.ResourceDiscovery;

internal interface IResourceDiscoveryCache
{
    Task<ResourceDiscoveryDocument?> GetDocumentAsync(CancellationToken cancellationToken);

    Task SetDocumentAsync(ResourceDiscoveryDocument document, CancellationToken cancellationToken);
}
