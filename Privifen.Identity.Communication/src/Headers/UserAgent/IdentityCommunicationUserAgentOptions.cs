namespace Privifen.Identity.Communication.Headers.UserAgent;

/// <summary>
/// The products a client names in its User-Agent header.
/// </summary>
public class IdentityCommunicationUserAgentOptions
{
    public List<UserAgentAssemblyInfo> InformationalAssemblyInfos { get; set; } = [];
}
