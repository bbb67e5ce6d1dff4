/*
 * Pairs one resource string with a collection of base URI strings.
 */
namespace Privifen.Identity.Communication.Authentication.ResourceDiscovery;

public record ResourceDiscoveryRecord(string Resource, IReadOnlyCollection<string> BaseUris);
