/*
 * Fetches the discovery document for a client name, returning either the document or an Exception.
 */
using Privifen.Identity.Communication.Internal;

namespace Privifen.Identity.Communication.Authentication.ResourceDiscovery;

internal interface IResourceDiscoveryEndpointService
{
    Task<Result<ResourceDiscoveryDocument, Exception>> RequestDocumentAsync(string clientName, CancellationToken cancellationToken);
}
