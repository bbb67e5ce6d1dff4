/*
 * Resolves which resource a request URI belongs to, with the client name used for any discovery.
 */
using Privifen.Identity.AppRegistration.Models;

namespace Privifen.Identity.Communication.Authentication.ResourceDiscovery;

public interface IResourceDiscoveryManagementService
{
    Task<ResourceLookupResult> LookupResourceByRequestUriAsync(string clientName, string requestUri, CancellationToken cancellationToken);
}
