using System.Net.Http;

namespace Privifen.Identity.Communication.Certificates;

/// <summary>
/// Provides extensions to <see cref="HttpClientHandler" />.
/// </summary>
public static class CertificateValidationHttpClientHandlerExtensions
{
    /// <summary>
    /// Configures the primary <see cref="HttpClientHandler"/> to have custom certificate validation.
    /// </summary>
    /// <param name="httpClientHandler">The <see cref="HttpClientHandler"/>.</param>
    /// <param name="options">Certificate validation configuration.
    /// If null, defaults to Fusion Environment configuration.</param>
    /// <returns>The <see cref="HttpClientHandler"/>.</returns>
    public static HttpClientHandler ConfigureCertificateValidation(
        this HttpClientHandler httpClientHandler,
        IdentityCommunicationCertificateOptions? options = default)
    {
        ArgumentNullException.ThrowIfNull(httpClientHandler);
        // Default options leave the trust setting null, so the environment decides.
        options ??= new IdentityCommunicationCertificateOptions();

        // The callback is assigned even when validation is not required, in which case null
        // overwrites any callback set earlier.
        httpClientHandler.ServerCertificateCustomValidationCallback =
            CertificateValidationExtensions.GetFusionCertificateAuthorityCustomValidationCallbackIfRequired(options);

        return httpClientHandler;
    }
}
