/*
 * Wraps the discovered records, each pairing a resource with base URIs.
 */
namespace Privifen.Identity.Communication.Authentication.ResourceDiscovery;

public record ResourceDiscoveryDocument(IReadOnlyCollection<ResourceDiscoveryRecord> Records);
