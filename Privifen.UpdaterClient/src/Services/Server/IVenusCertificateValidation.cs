using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Privifen.UpdaterClient.Services.Server;

/// <summary>
/// Handles validating Venus Server's self-signed cert.
/// </summary>
public interface IVenusCertificateValidation
{
    /// <summary>
    /// Validates server certificate.
    /// </summary>
    public bool ValidateServerCertificate(HttpRequestMessage request,
        X509Certificate2 certificate,
        X509Chain chain,
        SslPolicyErrors errors);

    /// <summary>
    /// Saves a stream to the certificate file. SHALL erase the previous file if it exists.
    /// </summary>
    public void SaveRootCertificate(Stream stream);

    /// <summary>
    /// Deletes the root certificate, if it exists.
    /// </summary>
    public void DeleteRootCertificate();
}
