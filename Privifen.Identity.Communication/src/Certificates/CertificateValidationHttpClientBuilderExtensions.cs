using System.Net.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Http;
using Microsoft.Extensions.Options;

namespace Privifen.Identity.Communication.Certificates;

/// <summary>
/// Provides extensions to <see cref="IHttpClientBuilder"/>.
/// </summary>
public static class CertificateValidationHttpClientBuilderExtensions
{
    /// <summary>
    /// Configures the primary <see cref="HttpMessageHandler"/> of the <see cref="HttpClient"/> to have custom certificate validation.
    /// </summary>
    /// <param name="builder">The <see cref="IHttpClientBuilder"/>.</param>
    /// <param name="configureOptions">The callback used to configure the options.</param>
    /// <returns>The <see cref="IHttpClientBuilder"/>.</returns>
    public static IHttpClientBuilder ConfigureCertificateValidation(
        this IHttpClientBuilder builder,
        Action<IdentityCommunicationCertificateOptions, IServiceProvider>? configureOptions = default)
    {
        ArgumentNullException.ThrowIfNull(builder);

        // Without a callback the options keep their defaults, so TrustFusionCertificateAuthority
        // stays null and the environment decides.
        configureOptions ??= (_, _) =>
        {
            // NOOP by default.
        };

        builder.Services
            .AddOptions<IdentityCommunicationCertificateOptions>(builder.Name)
            .Configure(configureOptions);

        // This runs for each primary handler the factory creates. Options are looked up by client
        // name, so each client keeps its own setting.
        builder.ConfigurePrimaryHttpMessageHandler((primaryHandler, sp) =>
        {
            IdentityCommunicationCertificateOptions options = sp.GetRequiredService<IOptionsMonitor<IdentityCommunicationCertificateOptions>>()
                .Get(builder.Name);

            ConfigureCertificateValidation(primaryHandler, options);
        });

        return builder;
    }

    /// <summary>
    /// Configures <see cref="SocketsHttpHandler"/> or <see cref="HttpClientHandler"/> to have custom certificate validation.
    /// </summary>
    private static void ConfigureCertificateValidation(HttpMessageHandler httpMessageHandler, IdentityCommunicationCertificateOptions options)
    {
        // Only these two handler types expose a certificate callback; any other primary handler
        // makes the pipeline build fail.
        switch (httpMessageHandler)
        {
            case SocketsHttpHandler socketsHttpHandler:
                socketsHttpHandler.ConfigureCertificateValidation(options);
                break;

            case HttpClientHandler httpClientHandler:
                httpClientHandler.ConfigureCertificateValidation(options);
                break;

            default:
                throw new InvalidOperationException(
                    $"The primary {nameof(HttpMessageHandler)} is not a {nameof(SocketsHttpHandler)} or {nameof(HttpClientHandler)}.");
        }
    }
}
