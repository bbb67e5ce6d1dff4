namespace Privifen.Identity.Communication.Authentication;

/// <summary>
/// Base options for every Privifen Communication <see cref="HttpClient"/>. Bound from the
/// "Identity:Communication" section; each client fills the authentication values it leaves unset
/// from these.
/// </summary>
public class IdentityCommunicationBuilderOptions
{
    /// <summary>
    /// The app credentials and the identity server authority.
    /// </summary>
    public IdentityCommunicationAuthenticationOptions Authentication { get; set; } = new();
}
