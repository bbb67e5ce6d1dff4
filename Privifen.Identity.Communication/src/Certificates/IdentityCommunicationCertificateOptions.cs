namespace Privifen.Identity.Communication.Certificates;

/// <summary>
/// Provides options for configuring certificate validation.
/// </summary>
public class IdentityCommunicationCertificateOptions
{
    /// <summary>
    /// Gets or sets whether Fusion Certificate Authority certificates will be trusted.<br />
    /// Set to <see langword="null"/> to use defaults for the current environment. <br />
    /// The default behavior is as follows: 
    /// <list type="bullet">
    /// <item>Do not trust Fusion Certificate Authority for production environments due to using an internal CA for TLS certificates</item>
    /// <item>Trust Fusion Certificate Authority for all other environments, causing any publicly issued certificates to be invalid.</item>
    /// </list>
    /// </summary>
    public bool? TrustFusionCertificateAuthority { get; set; }
}
