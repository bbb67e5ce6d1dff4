namespace Privifen.Identity.Communication.Authentication;

/// <summary>
/// A resource identifier expected by <see cref="ObdeniaResource.Prefix"/> to be used for communicating with IdentityServer or Fusion.
/// </summary>
/// <param name="ResourceId">The resource identifier, e.g. "my-project-name", "fusion", or "identityserver".</param>
public record ObdeniaResource(string ResourceId)
{
    /// <summary>
    /// Gets the prefix that is combined with the <see cref="ResourceId"/> for all resource identifiers.
    /// </summary>
    public const string Prefix = "urn:obdenia:app";

    /// <summary>
    /// Gets the Fusion resource identifier.
    /// </summary>
    internal static readonly ObdeniaResource Fusion = new("fusion");

    /// <summary>
    /// Gets the IdentityServer resource identifier.
    /// </summary>
    internal static readonly ObdeniaResource IdentityServer = new("identityserver");

    /// <summary>
    /// Automatically creates a <see cref="ObdeniaResource"/> from the <paramref name="resourceId"/>.
    /// </summary>
    public static implicit operator ObdeniaResource(string resourceId) => new(resourceId);

    /// <summary>
    /// Gets the ResourceId prefixed with the ObdeniaResource prefix, "urn:obdenia:app:".
    /// </summary>
    public string Value => ObdeniaResource.Prefix + ":" + ResourceId;
}
