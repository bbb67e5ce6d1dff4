using Privifen.Identity.Communication.Authentication;
using Privifen.Identity.Communication.Authentication.ResourceDiscovery;
using Privifen.Identity.Communication.Authentication.TokenExchange;
using Privifen.Identity.Communication.Authentication.Validation;
using Privifen.Identity.Communication.Certificates;
using Privifen.Identity.Communication.Cookies;
using Privifen.Identity.Communication.Headers;
using Duende.AccessTokenManagement;
using Duende.AccessTokenManagement.OpenIdConnect;
using IdentityModel.Client;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Http;

namespace Privifen.Identity.Communication.Authentication
{
    /// <summary>
    /// Extension methods for setting up Privifen Communication in an <see cref="IServiceCollection" />.
    /// </summary>
    public static class CommunicationServiceCollectionExtensions
    {
        /// <summary>
        /// Keyed by collection instance, so every call on the same IServiceCollection gets the same
        /// builder back. Entries are never removed.
        /// </summary>
        private static readonly ConcurrentDictionary<IServiceCollection, IIdentityCommunicationBuilder> Builders = new();

        private record CoreServicesInitializedMarker;

        /// <summary>
        /// Adds Privifen Communication to <em>this</em> <see cref="IServiceCollection"/> and invokes one of the passed in configuration methods.
        /// This method takes a <paramref name="configureOptions"/> method that is called when access to the service provider is acquired and the options are being built. Use this method
        /// when access to some other service is required for initializing the options.
        /// </summary>
        /// <param name="services">The <see cref="IServiceCollection"/> to add Privifen Communication to.</param>
        /// <param name="configureOptions">An action delegate to configure the provided <see cref="IdentityCommunicationBuilderOptions"/>.
        /// Use this parameter to specify the base options for all Privifen Communication <see cref="HttpClient"/> instances.</param>
        /// <returns>
        /// An <see cref="IIdentityCommunicationBuilder"/> that can be used to configure all the Privifen Communication related registrations after this method has returned.
        /// </returns>
        public static IIdentityCommunicationBuilder AddObdeniaCommunication(this IServiceCollection services, Action<IdentityCommunicationBuilderOptions, IServiceProvider>? configureOptions = null)
        {
            ArgumentNullException.ThrowIfNull(services);

            // This runs on every call, including calls that return an existing builder. Each call
            // therefore adds another configure step, and all passed delegates run in registration
            // order. configureOptions runs after binding and the Authority fallback, so it can
            // override both.
            services.AddOptions<IdentityCommunicationBuilderOptions>()
                .BindConfigurationFix("Identity:Communication")
                .Configure<IConfiguration>(static (o, configuration) =>
                {
                    // Authority falls back in this order: bound "Identity:Communication" section,
                    // then ServiceLocations:IdentityServerBaseUri, then the loopback address.
                    o.Authentication.Authority ??= configuration["ServiceLocations:IdentityServerBaseUri"] ?? "https://127.0.0.1:8812/";
                })
                .Configure<IServiceProvider>((o, sp) => configureOptions?.Invoke(o, sp));

            // Options configuration above is added on every call, but the validator and core
            // services below are registered only once per collection.
            if (Builders.TryGetValue(services, out IIdentityCommunicationBuilder? builder))
            {
                return builder;
            }

            services.AddSingleton<IValidateOptions<IdentityCommunicationBuilderOptions>, IdentityCommunicationBuilderOptionsValidator>();

            services.AddCommunicationCoreServices();

            builder = new IdentityCommunicationBuilder(services);
            Builders[services] = builder;
            return builder;
        }

        /// <summary>
        /// Adds Privifen Communication to <em>this</em> <see cref="IServiceCollection"/>.
        /// </summary>
        /// <param name="services">The <see cref="IServiceCollection"/> being configured.</param>
        /// <param name="name">The name of the Privifen Communication <see cref="HttpClient"/> added to the <see cref="IServiceCollection"/>.
        /// This is used in <see cref="IHttpClientFactory.CreateClient(string)"/>.</param>
        /// <param name="configureOptions">An action delegate to configure the provided <see cref="IdentityCommunicationHttpClientOptions"/>.
        /// Use this parameter to specify the base options for all Privifen Communication <see cref="HttpClient"/> instances.</param>
        /// <returns>A builder that can be used to configure the Privifen Communication <see cref="HttpClient"/>.</returns>
        public static IHttpClientBuilder AddObdeniaCommunicationHttpClient(this IServiceCollection services, string name, Action<IdentityCommunicationHttpClientOptions, IServiceProvider> configureOptions)
        {
            ArgumentNullException.ThrowIfNull(services);

            // An empty or whitespace name is rejected because it would become the options and
            // token client name.
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException("Cannot be null or whitespace.", nameof(name));
            }

            ArgumentNullException.ThrowIfNull(configureOptions);

            return services.AddHttpClient(name)
                .AddObdeniaCommunicationHttpClientCore(configureOptions);
        }

        /// <summary>
        /// Adds Privifen Communication to <em>this</em> <see cref="IServiceCollection"/>.
        /// </summary>
        /// <typeparam name="T">The typed client to add.</typeparam>
        /// <param name="services">The <see cref="IServiceCollection"/> being configured.</param>
        /// <param name="configureOptions">An action delegate to configure the provided <see cref="IdentityCommunicationHttpClientOptions"/>.
        /// Use this parameter to specify the base options for all Privifen Communication <see cref="HttpClient"/> instances.</param>
        /// <returns>A builder that can be used to configure the Privifen Communication <see cref="HttpClient"/>.</returns>
        public static IHttpClientBuilder AddObdeniaCommunicationHttpClient<T>(this IServiceCollection services, Action<IdentityCommunicationHttpClientOptions, IServiceProvider> configureOptions)
            where T : class
        {
            ArgumentNullException.ThrowIfNull(services);
            ArgumentNullException.ThrowIfNull(configureOptions);

            // The type's full name becomes the client name, so two registrations for the same T
            // share one name and its options.
            return services.AddObdeniaCommunicationHttpClient<T>(typeof(T).FullName!, configureOptions);
        }

        /// <summary>
        /// Adds Privifen Communication to <em>this</em> <see cref="IServiceCollection"/>.
        /// </summary>
        /// <typeparam name="T">The typed client to add.</typeparam>
        /// <typeparam name="TImpl">The typed client implementation.</typeparam>
        /// <param name="services">The <see cref="IServiceCollection"/> being configured.</param>
        /// <param name="configureOptions">An action delegate to configure the provided <see cref="IdentityCommunicationHttpClientOptions"/>.
        /// Use this parameter to specify the base options for all Privifen Communication <see cref="HttpClient"/> instances.</param>
        /// <returns>A builder that can be used to configure the Privifen Communication <see cref="HttpClient"/>.</returns>
        public static IHttpClientBuilder AddObdeniaCommunicationHttpClient<T, TImpl>(this IServiceCollection services, Action<IdentityCommunicationHttpClientOptions, IServiceProvider> configureOptions)
            where T : class
            where TImpl : class, T
        {
            ArgumentNullException.ThrowIfNull(services);
            ArgumentNullException.ThrowIfNull(configureOptions);

            // As above, T's full name is used as the client name, not TImpl's.
            return services.AddObdeniaCommunicationHttpClient<T, TImpl>(typeof(T).FullName!, configureOptions);
        }

        /// <summary>
        /// Adds Privifen Communication to <em>this</em> <see cref="IServiceCollection"/>.
        /// </summary>
        /// <typeparam name="T">The typed client to add.</typeparam>
        /// <param name="services">The <see cref="IServiceCollection"/> being configured.</param>
        /// <param name="name">The name of the Privifen Communication <see cref="HttpClient"/> added to the <see cref="IServiceCollection"/>.
        /// This is used in <see cref="IHttpClientFactory.CreateClient(string)"/>.</param>
        /// <param name="configureOptions">An action delegate to configure the provided <see cref="IdentityCommunicationHttpClientOptions"/>.
        /// Use this parameter to specify the base options for all Privifen Communication <see cref="HttpClient"/> instances.</param>
        /// <returns>A builder that can be used to configure the Privifen Communication <see cref="HttpClient"/>.</returns>
        public static IHttpClientBuilder AddObdeniaCommunicationHttpClient<T>(this IServiceCollection services, string name, Action<IdentityCommunicationHttpClientOptions, IServiceProvider> configureOptions)
            where T : class
        {
            ArgumentNullException.ThrowIfNull(services);
            ArgumentNullException.ThrowIfNull(configureOptions);

            return services.AddHttpClient<T>(name)
                .AddObdeniaCommunicationHttpClientCore(configureOptions);
        }

        /// <summary>
        /// Adds Privifen Communication to <em>this</em> <see cref="IServiceCollection"/>.
        /// </summary>
        /// <typeparam name="T">The typed client to add.</typeparam>
        /// <typeparam name="TImpl">The typed client implementation.</typeparam>
        /// <param name="services">The <see cref="IServiceCollection"/> being configured.</param>
        /// <param name="name">The name of the Privifen Communication <see cref="HttpClient"/> added to the <see cref="IServiceCollection"/>.
        /// This is used in <see cref="IHttpClientFactory.CreateClient(string)"/>.</param>
        /// <param name="configureOptions">An action delegate to configure the provided <see cref="IdentityCommunicationHttpClientOptions"/>.
        /// Use this parameter to specify the base options for all Privifen Communication <see cref="HttpClient"/> instances.</param>
        /// <returns>A builder that can be used to configure the Privifen Communication <see cref="HttpClient"/>.</returns>
        public static IHttpClientBuilder AddObdeniaCommunicationHttpClient<T, TImpl>(this IServiceCollection services, string name, Action<IdentityCommunicationHttpClientOptions, IServiceProvider> configureOptions)
            where T : class
            where TImpl : class, T
        {
            ArgumentNullException.ThrowIfNull(services);
            ArgumentNullException.ThrowIfNull(configureOptions);

            return services.AddHttpClient<T, TImpl>(name)
                .AddObdeniaCommunicationHttpClientCore(configureOptions);
        }

        /// <summary>
        /// Every option lookup here uses builder.Name when the client or handler is built, so each
        /// named client is governed by its own options. The auth handler is added before the
        /// certificate, cookie and header configuration.
        /// </summary>
        private static IHttpClientBuilder AddObdeniaCommunicationHttpClientCore(this IHttpClientBuilder builder, Action<IdentityCommunicationHttpClientOptions, IServiceProvider> configureOptions)
        {
            // ConfigureClient may be null; when set, it runs on every HttpClient the factory
            // creates for this name.
            builder.ConfigureHttpClient((sp, client) => sp.GetRequiredService<IOptionsMonitor<IdentityCommunicationHttpClientOptions>>().Get(builder.Name).ConfigureClient?.Invoke(client))
                .ConfigurePrimaryHttpMessageHandler(() => new SocketsHttpHandler())
                .AddObdeniaCommunicationHttpMessageHandler(configureOptions)
                .ConfigureCertificateValidation((IdentityCommunicationCertificateOptions o, IServiceProvider sp) =>
                {
                    // The certificate, cookie and header options below are copied from this
                    // client's options rather than bound separately.
                    IdentityCommunicationHttpClientOptions clientOptions = sp.GetRequiredService<IOptionsMonitor<IdentityCommunicationHttpClientOptions>>().Get(builder.Name);
                    o.TrustFusionCertificateAuthority = clientOptions.Certificates.TrustFusionCertificateAuthority;
                }).AddCookieFiltering((IdentityCommunicationCookieOptions o, IServiceProvider sp) =>
                {
                    IdentityCommunicationHttpClientOptions clientOptions = sp.GetRequiredService<IOptionsMonitor<IdentityCommunicationHttpClientOptions>>().Get(builder.Name);
                    o.FilteringBehavior = clientOptions.Cookies.FilteringBehavior;
                    o.CookieContainer = clientOptions.Cookies.CookieContainer;
                    o.DisallowedCookieNames = clientOptions.Cookies.DisallowedCookieNames;
                })
                .AddObdeniaHeaderManagement((IdentityCommunicationHeaderOptions o, IServiceProvider sp) =>
                {
                    IdentityCommunicationHttpClientOptions clientOptions = sp.GetRequiredService<IOptionsMonitor<IdentityCommunicationHttpClientOptions>>().Get(builder.Name);
                    o.DefaultRequestHeaders = clientOptions.Headers.DefaultRequestHeaders;
                    o.HeaderNamesToForward = clientOptions.Headers.HeaderNamesToForward;
                    o.UserAgent = clientOptions.Headers.UserAgent;
                });
            return builder;
        }

        /// <summary>
        /// Configures a binding between the <see cref="IHttpClientBuilder"/> and a <see cref="DelegatingHandler"/> called <see cref="IdentityCommunicationDelegatingHandler"/>.
        /// Use this method when using Privifen Communication and a custom primary handler or networking state (cookies, proxy, etc...). In all other cases
        /// use <see cref="AddObdeniaCommunicationHttpClient(IServiceCollection, string, Action{IdentityCommunicationHttpClientOptions, IServiceProvider})"/>
        /// </summary>
        /// <param name="builder">The <see cref="IHttpClientBuilder"/> to configure.</param>
        /// <param name="configureOptions">An action delegate to configure the provided <see cref="IdentityCommunicationHttpClientOptions"/>.
        /// Use this parameter to specify the base options for all Privifen Communication <see cref="HttpClient"/> instances.</param>
        /// <returns>The <see cref="IHttpClientBuilder"/> so that additional calls can be chained.</returns>
        public static IHttpClientBuilder AddObdeniaCommunicationHttpMessageHandler(this IHttpClientBuilder builder, Action<IdentityCommunicationHttpClientOptions, IServiceProvider> configureOptions)
        {
            ArgumentNullException.ThrowIfNull(builder);
            ArgumentNullException.ThrowIfNull(configureOptions);

            // Named by builder.Name and bound to the same section as the builder options, then
            // configureOptions is applied. The post-configure step below runs after all of these.
            // TryAdd keeps one instance no matter how many clients are added.
            builder.Services.AddOptions<IdentityCommunicationHttpClientOptions>(builder.Name)
                .BindConfigurationFix("Identity:Communication")
                .Configure(configureOptions);
            builder.Services.TryAddSingleton<IPostConfigureOptions<IdentityCommunicationHttpClientOptions>, ConfigureIdentityCommunicationHttpClientOptions>();
            builder.Services.TryAddSingleton<IValidateOptions<IdentityCommunicationHttpClientOptions>, IdentityCommunicationHttpClientOptionsValidator>();

            // Registers the client name with an empty configuration. The actual values come from
            // the named options configuration that follows, which reads this client's options at
            // resolution time.
            builder.Services.AddClientCredentialsTokenManagement().AddClient(builder.Name, _ => { });
            builder.Services.AddOptions<ClientCredentialsClient>(builder.Name)
                .Configure<IOptionsMonitor<IdentityCommunicationHttpClientOptions>>((client, clientOptionsAccessor) =>
                {
                    IdentityCommunicationHttpClientOptions clientOptions = clientOptionsAccessor.Get(builder.Name);
                    client.TokenEndpoint = new Uri(new Uri(clientOptions.Authentication.Authority!, UriKind.Absolute), "connect/token").ToString();
                    client.ClientId = clientOptions.Authentication.AppId;
                    client.ClientSecret = clientOptions.Authentication.AppSecret;
                    // Credentials go in the form body rather than a Basic authorization header.
                    client.ClientCredentialStyle = ClientCredentialStyle.PostBody;
                    // No scope is sent; the token is requested for the resource below.
                    client.Scope = null;
                    // For example, "my-project-name" is sent as
                    // "urn:obdenia:app:my-project-name". With no resource set, no resource
                    // parameter is set.
                    client.Resource = clientOptions.Resource?.Value;
                    // Must match the client name registered in AddCommunicationCoreServices, so
                    // token requests use that client with its 30-second timeout and handlers.
                    client.HttpClientName = "Duende.AccessTokenManagement.BackChannelHttpClient";
                });

            builder.Services.AddCommunicationCoreServices();

            // Evaluated when the factory builds a handler pipeline, not per request. With AuthType
            // None, no token handler is added at all.
            builder.ConfigureAdditionalHttpMessageHandlers((handlers, sp) =>
            {
                IdentityCommunicationHttpClientOptions clientOptions = sp.GetRequiredService<IOptionsMonitor<IdentityCommunicationHttpClientOptions>>().Get(builder.Name);
                if (clientOptions.AuthType == IdentityCommunicationAuthType.None)
                {
                    return;
                }

                // A new handler instance is created for each pipeline, carrying this client's name
                // so it reads the matching named options.
                handlers.Add(new IdentityCommunicationDelegatingHandler(
                    builder.Name,
                    sp.GetRequiredService<IHttpContextAccessor>(),
                    sp.GetRequiredService<ITokenExchangeTokenManagementService>(),
                    sp.GetRequiredService<IClientCredentialsTokenManagementService>(),
                    sp.GetRequiredService<IUserTokenManagementService>(),
                    sp.GetRequiredService<IResourceDiscoveryManagementService>(),
                    sp.GetRequiredService<IOptionsMonitor<IdentityCommunicationHttpClientOptions>>(),
                    sp.GetRequiredService<ILogger<IdentityCommunicationDelegatingHandler>>()
                ));
            });

            return builder;
        }

        private static IServiceCollection AddCommunicationCoreServices(this IServiceCollection services)
        {
            ArgumentNullException.ThrowIfNull(services);

            // Besides making repeated calls a no-op, this check stops recursion. The clients
            // registered below go through AddObdeniaCommunicationHttpClientCore, which calls back
            // into this method.
            if (services.Any(d => d.ServiceType == typeof(CoreServicesInitializedMarker)))
            {
                return services;
            }
            // The marker must be registered before the HttpClient registrations further down, or
            // their callback into this method would not see it and would recurse.
            services.AddSingleton<CoreServicesInitializedMarker>();

            services.AddOpenIdConnectAccessTokenManagement();
            services.AddHttpContextAccessor();

            // Needed for the UserTokenManagementService
            services.AddAuthentication();
            services.AddOptions<UserTokenManagementOptions>()
                .Configure<IServiceProvider>((o, sp) =>
                {
                    AuthenticationOptions? authOptions = sp.GetService<IOptions<AuthenticationOptions>>()?.Value;
                    // Only applies when no scheme was set. It falls back to
                    // DefaultChallengeScheme, then DefaultScheme, then the literal.
                    o.ChallengeScheme ??= authOptions?.DefaultChallengeScheme ?? authOptions?.DefaultScheme ?? "fake-scheme";
                });

            // Register a distributed cache
            services.Replace(ServiceDescriptor.Singleton<IClientCredentialsTokenCache>(sp => new DistributedClientCredentialsTokenCache(
                new MemoryDistributedCache(sp.GetRequiredService<IOptions<MemoryDistributedCacheOptions>>(), sp.GetRequiredService<ILoggerFactory>()),
                sp.GetRequiredService<IOptions<ClientCredentialsTokenManagementOptions>>(),
                sp.GetRequiredService<ILogger<DistributedClientCredentialsTokenCache>>())));
            // Replace swaps whatever is registered for the type at this point, so these calls must
            // follow AddOpenIdConnectAccessTokenManagement.
            services.Replace(ServiceDescriptor.Singleton<IDPoPNonceStore>(sp => new DistributedDPoPNonceStore(
                new MemoryDistributedCache(sp.GetRequiredService<IOptions<MemoryDistributedCacheOptions>>(), sp.GetRequiredService<ILoggerFactory>()),
                sp.GetRequiredService<ILogger<DistributedDPoPNonceStore>>())));

            // The back-channel client also gets certificate, cookie and header handling from its
            // own named options under this name.
            services.AddHttpClient("Duende.AccessTokenManagement.BackChannelHttpClient")
                .AddObdeniaCommunicationHttpClientCore((o, _) =>
                {
                    o.ConfigureClient = static client => client.Timeout = TimeSpan.FromSeconds(30);
                });

            services.AddMemoryCache();

            // Singleton so that all transient token-exchange services share one synchronization
            // instance.
            services.AddSingleton<ITokenExchangeTokenRequestSynchronization, TokenExchangeTokenRequestSynchronization>();
            services.AddTransient<ITokenExchangeTokenCache, TokenExchangeTokenCache>();
            services.AddTransient<ITokenExchangeTokenManagementService, TokenExchangeTokenManagementService>();
            // The client name is the interface's full name, which keeps it distinct from
            // user-registered clients.
            services.AddHttpClient<ITokenExchangeTokenEndpointService, TokenExchangeTokenEndpointService>(typeof(ITokenExchangeTokenEndpointService).FullName!)
                .AddObdeniaCommunicationHttpClientCore((o, _) =>
                {
                    o.ConfigureClient = static client => client.Timeout = TimeSpan.FromSeconds(30);
                });

            // Resources

            services.AddTransient<IResourceDiscoveryCache, ResourceDiscoveryCache>();
            services.AddTransient<IResourceDiscoveryManagementService, ResourceDiscoveryManagementService>();
            services.AddHttpClient<IResourceDiscoveryEndpointService, ResourceDiscoveryEndpointService>(typeof(IResourceDiscoveryEndpointService).FullName!)
                .AddObdeniaCommunicationHttpClientCore((o, sp) =>
                {
                    IConfiguration configuration = sp.GetRequiredService<IConfiguration>();
                    // Uses the same loopback fallback as the builder's Authority default. The
                    // value is read once when options are built and captured by the delegate
                    // below.
                    Uri baseUri = configuration.GetValue<Uri>("ServiceLocations:IdentityServerBaseUri") ?? new Uri("https://127.0.0.1:8812/");
                    o.ConfigureClient = client => { client.BaseAddress = baseUri; client.Timeout = TimeSpan.FromSeconds(30); };
                });

            return services;
        }
    }
}
