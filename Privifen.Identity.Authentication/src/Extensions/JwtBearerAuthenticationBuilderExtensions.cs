/*
 * Registers a named JWT bearer scheme whose handler settings come from a named
 * IdentityAuthenticationJwtBearerOptions instance. That instance is filled by two configuration
 * keys, an Authority fallback and finally the caller's action. Three later registrations read it
 * through IOptionsMonitor.Get(schemeName): the communication client setup, the named HTTP client
 * options used by the bearer events, and the JwtBearerOptions step. The JwtBearerOptions step sets
 * the authority, audience, token type, refresh interval, backchannel handler and events. Because
 * these reads happen when options are resolved, they see the final values, not what existed at
 * registration time.
 */
using System;
using System.Net.Http;
using Privifen.Identity.Authentication.Internal.Events;
using Privifen.Identity.Authentication.Internal.Validators;
using Privifen.Identity.Authentication.Options;
using Privifen.Identity.Communication.Authentication;
using Privifen.Identity.Communication.Authentication.TokenExchange;
using Privifen.Identity.Communication.Certificates;
using Privifen.Identity.Communication.Headers.UserAgent;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Options;

namespace Privifen.Identity.Authentication.Extensions;

/// <summary>Extension methods for <see cref="AuthenticationBuilder"/>.</summary>
public static class JwtBearerAuthenticationBuilderExtensions
{
    #region Methods

    /// <summary>Configures the Privifen JWT Bearer authentication and the Privifen communication client.</summary>
    /// <param name="authBuilder">The authentication builder.</param>
    /// <param name="schemeName">The scheme name of the JWT Bearer authentication.</param>
    /// <param name="configureOptions">The action for configuring the options with the instance of <see cref="System.IServiceProvider"/> for resolving services.</param>
    /// <returns>The instance of <see cref="AuthenticationBuilder"/> for chaining other method calls.</returns>
    public static AuthenticationBuilder AddObdeniaJwtBearer(this AuthenticationBuilder authBuilder, string schemeName, Action<IdentityAuthenticationJwtBearerOptions, IServiceProvider> configureOptions)
    {
        ArgumentNullException.ThrowIfNull(authBuilder);

        if (string.IsNullOrWhiteSpace(schemeName))
            throw new ArgumentException("Cannot be null or whitespace.", nameof(schemeName));

        ArgumentNullException.ThrowIfNull(configureOptions);

        // The handler is added with an empty action; its real settings come from the named
        // JwtBearerOptions step below, which runs after this one.
        authBuilder
            .AddJwtBearer(schemeName, static (_) => {});

        authBuilder.Services
            .Configure<AuthenticationOptions>((o) =>
            {
                // Sets the default only when no earlier configure step has set one. If several
                // bearer schemes are added this way, the first one registered becomes the default.
                o.DefaultScheme ??= schemeName;
            });

        // Named by schemeName so each bearer scheme keeps its own values. The general key is
        // applied before the JwtBearer subkey.
        authBuilder.Services
            .AddOptions<IdentityAuthenticationJwtBearerOptions>(schemeName)
            .BindConfigurationFix("Identity:Authentication")
            .BindConfigurationFix("Identity:Authentication:JwtBearer")
            .Configure<IConfiguration>((o, configuration) =>
            {
                // The same fallback as the shared options: the configured service location first,
                // then the literal default, and only if the sections left Authority null.
                o.Authority ??= configuration["ServiceLocations:IdentityServerBaseUri"] ?? "https://127.0.0.1:8812/";
            })
            .Configure(configureOptions);

        authBuilder.Services.AddSingleton<IValidateOptions<IdentityAuthenticationJwtBearerOptions>, IdentityAuthenticationJwtBearerOptionsValidator>();

        // HTTP client to get secured resource 
        authBuilder.Services
            .AddObdeniaCommunication((o, sp) =>
            {
                // Get(schemeName) is needed because these options are named; IOptions would give
                // the unnamed instance, which these steps never configure.
                IdentityAuthenticationJwtBearerOptions authOptions = sp.GetRequiredService<IOptionsMonitor<IdentityAuthenticationJwtBearerOptions>>().Get(schemeName);

                o.Authentication.AppId = authOptions.AppId;
                o.Authentication.AppSecret = authOptions.AppSecret;
                o.Authentication.Authority = authOptions.Authority;
            });

        // Configure authentication options created by the JwtBearer authentication handler
        // Will be used to configure resource API client
        authBuilder.Services
            .AddOptions<IdentityCommunicationHttpClientOptions>(IdentityAuthenticationJwtBearerEvents.ClientName)
            .Configure<IOptionsMonitor<IdentityAuthenticationJwtBearerOptions>>((o, authOptionsMonitor) =>
                {
                    IdentityAuthenticationJwtBearerOptions authOptions = authOptionsMonitor.Get(schemeName);

                    o.Authentication.AppId = authOptions.AppId;
                    o.Authentication.AppSecret = authOptions.AppSecret;
                    o.Authentication.Authority = authOptions.Authority;
                    // Resource is set to this application's own AppId.
                    o.Resource = authOptions.AppId;
                });

        // Add token validator
        authBuilder.Services.TryAddSingleton<ITokenValidator, TokenValidator>();

        authBuilder.Services
            .AddOptions<JwtBearerOptions>(schemeName)
            .Configure<IServiceProvider>((options, serviceProvider) =>
            {
                IdentityAuthenticationJwtBearerOptions authOptions = serviceProvider.GetRequiredService<IOptionsMonitor<IdentityAuthenticationJwtBearerOptions>>().Get(schemeName);

                options.Authority = authOptions.Authority;
                // The audience is derived from AppId, so a token whose aud does not match the
                // converted value is rejected.
                options.TokenValidationParameters.ValidAudience = new ObdeniaResource(authOptions.AppId).Value;
                // Only tokens whose typ header is at+jwt pass validation; tokens with another typ
                // fail even if their signature is valid.
                options.TokenValidationParameters.ValidTypes = ["at+jwt"];
                // Sets the minimum time between metadata refreshes, for example when a signing key
                // is not found in the cached keys.
                options.RefreshInterval = TimeSpan.FromSeconds(30);
                // Keeps claim types exactly as they appear in the token, so "sub" stays "sub"
                // instead of being mapped to a long claim type URI.
                options.MapInboundClaims = false;
                // A new handler chain is built each time this step runs. The outer handler adds
                // User-Agent product info to metadata and key requests, and the inner socket
                // handler keeps no cookies between requests.
                options.BackchannelHttpHandler = new ProductInfoHeaderDelegatingHandler(new IdentityCommunicationUserAgentOptions { InformationalAssemblyInfos = [ Internal.Constants.UserAgents.LibraryInfo ] })
                {
                    InnerHandler = new SocketsHttpHandler { UseCookies = false }.ConfigureCertificateValidation()
                };
                // EventsType is optional. When it is set, the type must be registered and must
                // derive from JwtBearerEvents, otherwise GetRequiredService or the cast throws
                // when the options are built.
                options.Events = new IdentityAuthenticationJwtBearerEvents(
                    serviceProvider.GetRequiredService<ITokenExchangeTokenManagementService>(),
                    serviceProvider.GetRequiredService<ITokenValidator>(),
                    authOptions,
                    authOptions.EventsType is not null ? (JwtBearerEvents)serviceProvider.GetRequiredService(authOptions.EventsType) : null);
            });

        // Returns the same AuthenticationBuilder so the caller can chain further scheme
        // registrations.
        return authBuilder;
    }

    #endregion
}
