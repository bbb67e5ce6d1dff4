using System.Net.Http;

namespace Privifen.Identity.Communication.Certificates;

/// <summary>
/// Provides extensions to <see cref="SocketsHttpHandler" />.
/// </summary>
public static class CertificateValidationSocketsHttpHandlerExtensions
{
    /// <summary>
    /// Configures the primary <see cref="SocketsHttpHandler"/> to have custom certificate validation.
    /// </summary>
    /// <param name="socketsHttpHandler">The <see cref="SocketsHttpHandler"/>.</param>
    /// <param name="options">Certificate validation configuration.
    /// If null, defaults to Fusion Environment configuration.</param>
    /// <returns>The <see cref="SocketsHttpHandler"/>.</returns>
    public static SocketsHttpHandler ConfigureCertificateValidation(
        this SocketsHttpHandler socketsHttpHandler,
        IdentityCommunicationCertificateOptions? options = default)
    {
        ArgumentNullException.ThrowIfNull(socketsHttpHandler);
        // Default options leave the trust setting null, so the environment decides.
        options ??= new IdentityCommunicationCertificateOptions();

        // The callback is assigned even when validation is not required, in which case null
        // overwrites any callback already set on SslOptions.
        socketsHttpHandler.SslOptions.RemoteCertificateValidationCallback =
            CertificateValidationExtensions.GetFusionCertificateAuthorityValidationCallbackIfRequired(options);

        return socketsHttpHandler;
    }
}
