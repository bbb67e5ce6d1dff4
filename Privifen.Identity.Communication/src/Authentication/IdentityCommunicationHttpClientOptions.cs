using Privifen.Identity.Communication.Certificates;
using Privifen.Identity.Communication.Cookies;
using Privifen.Identity.Communication.Headers;

namespace Privifen.Identity.Communication.Authentication;

/// <summary>
/// Options for one named or typed Privifen Communication <see cref="HttpClient"/>.
/// </summary>
public class IdentityCommunicationHttpClientOptions
{
    /// <summary>
    /// Which token the client sends. The default, None, sends no token.
    /// </summary>
    public IdentityCommunicationAuthType AuthType { get; set; } = IdentityCommunicationAuthType.None;

    /// <summary>
    /// The app credentials and the identity server authority. Values left unset are taken from
    /// <see cref="IdentityCommunicationBuilderOptions"/>.
    /// </summary>
    public IdentityCommunicationAuthenticationOptions Authentication { get; set; } = new();

    /// <summary>
    /// The resource tokens are requested for. When null, the resource is looked up by the request
    /// address through resource discovery.
    /// </summary>
    public ObdeniaResource? Resource { get; set; }

    /// <summary>
    /// Runs on every <see cref="HttpClient"/> created for this client, e.g. to set its base address.
    /// </summary>
    public Action<HttpClient>? ConfigureClient { get; set; }

    public IdentityCommunicationCertificateOptions Certificates { get; set; } = new();

    public IdentityCommunicationCookieOptions Cookies { get; set; } = new();

    public IdentityCommunicationHeaderOptions Headers { get; set; } = new();
}
