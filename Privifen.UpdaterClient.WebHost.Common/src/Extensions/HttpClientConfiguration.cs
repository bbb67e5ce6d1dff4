namespace Privifen.UpdaterClient.WebHost.Common.Extensions
{
    using System;
    using System.Net.Http;
    using System.Threading;

    using Privifen.Identity.Communication.Authentication;
    using Privifen.UpdaterClient.Models;
    using Privifen.UpdaterClient.Services.Config;
    using Privifen.UpdaterClient.Services.Server;

    using Microsoft.Extensions.DependencyInjection;

    /// <summary>
    /// Defines the httpClient used for connecting to services.
    /// </summary>
    public static class HttpClientConfiguration
    {
        public static IServiceCollection AddHttpClients(this IServiceCollection services)
        {
            // Builds a separate container only to read configuration once, synchronously, at
            // registration. Client addresses are fixed from this snapshot, and singletons created
            // here are not those of the final container.
            var configService = services.BuildServiceProvider().GetRequiredService<IConfigService>();
            var config = configService.GetOrCreateConfigAsync(CancellationToken.None).GetAwaiter().GetResult();

            // Transient because IHttpClientFactory creates a new handler instance each time it
            // builds a client's handler chain.
            services
                .AddTransient<DeviceUpdaterDelegatingHandler>()
                .AddHttpClient()
                .AddObdeniaCommunication()
                .AddIdentityServerHttpClient(config)
                .AddFusionClient(config)
                .AddDeviceUpdaterHttpClient(config);

            return services;
        }

        private static IIdentityCommunicationBuilder AddFusionClient(
            this IIdentityCommunicationBuilder builder,
            UpdaterClientConfig config)
        {
            builder.AddObdeniaHttpClient(
                "FusionHttpClient",
                (options, serviceProvider) =>
                {
                    var uri = GetFusionAddress(config);

                    // The URI is computed once per options setup and captured for every client
                    // created.
                    options.ConfigureClient = (client) => client.BaseAddress = uri;
                    options.AuthType = IdentityCommunicationAuthType.None;
                });

            return builder;
        }

        private static IIdentityCommunicationBuilder AddDeviceUpdaterHttpClient(
            this IIdentityCommunicationBuilder builder,
            UpdaterClientConfig config)
        {
            var httpClientBuilder = builder
                .AddObdeniaHttpClient(
                    "DeviceUpdaterHttpClient",
                    (options, serviceProvider) =>
                    {
                        Uri uri = GetDeviceUpdaterAddress(config);

                        options.ConfigureClient = (client) => client.BaseAddress = uri;
                        options.AuthType = IdentityCommunicationAuthType.None;
                    })
                .AddHttpMessageHandler<DeviceUpdaterDelegatingHandler>();

            // A non-default port on the updater URI is treated as the emulator setup. Both this
            // client and the identity client then validate certificates through the custom
            // callback.
            if(!config.DeviceUpdaterServiceUri.IsDefaultPort)
            {
                ConfigureVenusRootCertificatePrimaryHandler(httpClientBuilder);
            }

            return builder;
        }

        private static IIdentityCommunicationBuilder AddIdentityServerHttpClient(
            this IIdentityCommunicationBuilder builder,
            UpdaterClientConfig config)
        {
            var httpClientBuilder = builder.AddObdeniaHttpClient(
                "IdentityServerHttpClient",
                (options, serviceProvider) =>
                {
                    options.ConfigureClient = (client) => client.BaseAddress = GetIdentityServerAddress(config);
                });

            // Checks the updater URI, not the identity address, so both clients switch together.
            if(!config.DeviceUpdaterServiceUri.IsDefaultPort)
            {
                ConfigureVenusRootCertificatePrimaryHandler(httpClientBuilder);
            }

            return builder;
        }

        /// <summary>
        /// Gets the Identity Server address from the <see cref="UpdaterClientConfig"/> to be used in the configuration client.
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        private static Uri GetIdentityServerAddress(UpdaterClientConfig config)
        {
            // If the DeviceUpdaterServicePort is not default, it is the emulator service and Identity Server is not
            // running via a IIS proxy
            if (!(config.DeviceUpdaterServiceUri.IsDefaultPort))
            {
                return new UriBuilder(
                    config.DeviceUpdaterServiceUri.Scheme,
                    config.DeviceUpdaterServiceUri.Host,
                    8812).Uri;
            }

            return new UriBuilder(
                config.DeviceUpdaterServiceUri.Scheme,
                config.DeviceUpdaterServiceUri.Host)
                {
                    Path = "identityserver/",
                }.Uri;
        }

        private static Uri GetFusionAddress(UpdaterClientConfig config)
        {
            // If the DeviceUpdaterServicePort is not default, it is the emulator service and Fusion is not
            // running via a IIS proxy, port 8811 it is
            if (!config.DeviceUpdaterServiceUri.IsDefaultPort)
            {
                return new UriBuilder(
                    config.DeviceUpdaterServiceUri.Scheme,
                    config.DeviceUpdaterServiceUri.Host,
                    8811).Uri;
            }

            return new UriBuilder(
                config.DeviceUpdaterServiceUri.Scheme,
                config.DeviceUpdaterServiceUri.Host).Uri;
        }

        /// <summary>
        /// Gets the device updater service address from the <see cref="UpdaterClientConfig"/> to be used in the configuration client.
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        private static Uri GetDeviceUpdaterAddress(UpdaterClientConfig config)
        {
            return config?.DeviceUpdaterServiceUri;
        }

        /// <summary>
        /// Configures the http client connection to accept the venus certificate.
        /// </summary>
        /// <param name="builder"></param>
        /// <returns></returns>
        private static IHttpClientBuilder ConfigureVenusRootCertificatePrimaryHandler(
            this IHttpClientBuilder builder)
        {
            // Validate the venus certificate with its dedicated validation service.
            return builder.ConfigurePrimaryHttpMessageHandler((serviceProvider) =>
            {
                // Resolved when the primary handler is built. If the service is not registered,
                // the first request on either client throws.
                var venusCertificateValidation = serviceProvider.GetRequiredService<IVenusCertificateValidation>();

                return new HttpClientHandler()
                {
                    ServerCertificateCustomValidationCallback = venusCertificateValidation.ValidateServerCertificate,
                };
            });
        }
    }
}
