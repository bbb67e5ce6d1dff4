using System.Linq;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Privifen.ServicePlatform.Utility.FileSystem;

namespace Privifen.Fusion;

/// <summary>
/// Checks server certificates against the Fusion certificate authority. A certificate is accepted
/// only when its chain ends at that authority, so a publicly issued certificate is refused too.
/// </summary>
public static class FusionCertificateValidation
{
    /// <summary>
    /// The Fusion certificate authority that server certificates must chain to: the one a host
    /// gives, else the one installed on this machine as FusionRootCA.crt in the Privifen program
    /// data folder. While there is none, every certificate is refused.
    /// </summary>
    public static X509Certificate2? CertificateAuthority { get; set; } = LoadInstalledCertificateAuthority();

    private static X509Certificate2? LoadInstalledCertificateAuthority()
    {
        string path = Path.Combine(ServicePaths.PrivifenProgramDataFolderPath, "FusionRootCA.crt");
        return File.Exists(path) ? X509CertificateLoader.LoadCertificateFromFile(path) : null;
    }

    /// <summary>
    /// Callback in the form of <see cref="HttpClientHandler.ServerCertificateCustomValidationCallback"/>.
    /// </summary>
    public static bool ServerCertificateCustomValidationCallback(
        HttpRequestMessage request,
        X509Certificate2? serverCertificate,
        X509Chain? chain,
        SslPolicyErrors errors)
    {
        return ValidateServerCertificate(serverCertificate, chain, errors);
    }

    /// <summary>
    /// Callback in the form of <see cref="RemoteCertificateValidationCallback"/>.
    /// </summary>
    public static bool ServerCertificateValidationCallback(
        object sender,
        X509Certificate? certificate,
        X509Chain? chain,
        SslPolicyErrors errors)
    {
        return ValidateServerCertificate(certificate as X509Certificate2, chain, errors);
    }

    private static bool ValidateServerCertificate(X509Certificate2? serverCertificate, X509Chain? chain, SslPolicyErrors errors)
    {
        X509Certificate2? authority = CertificateAuthority;
        if (serverCertificate is null || chain is null || authority is null)
        {
            return false;
        }

        // Only chain errors can be fixed by trusting the Fusion authority. A name mismatch or a
        // missing certificate is rejected outright.
        if ((errors & ~SslPolicyErrors.RemoteCertificateChainErrors) != 0)
        {
            return false;
        }

        // Skip(1) leaves out the leaf. Intermediates go into the extra store so the chain can
        // reach the authority, which is then the only trusted anchor.
        foreach (X509ChainElement element in chain.ChainElements.Skip(1))
        {
            chain.ChainPolicy.ExtraStore.Add(element.Certificate);
        }

        chain.ChainPolicy.CustomTrustStore.Clear();
        chain.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
        chain.ChainPolicy.CustomTrustStore.Add(authority);
        return chain.Build(serverCertificate);
    }
}
