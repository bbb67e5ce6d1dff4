/*
 * Registers a sign-in setup on an AuthenticationBuilder. An OpenID Connect scheme runs the code
 * flow against the configured authority, and a cookie scheme holds the resulting session. Both
 * read one named options instance keyed by the OIDC scheme name. Both schemes forward bearer and
 * non-browser requests to a separate machine scheme. The communication service and a named HTTP
 * client options instance receive the same app id, secret and authority. Two private builders make
 * the nonce and correlation cookies session-only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using Privifen.Identity.Authentication.Internal;
using Privifen.Identity.Authentication.Internal.Claims;
using Privifen.Identity.Authentication.Internal.Events;
using Privifen.Identity.Authentication.Internal.Extensions;
using Privifen.Identity.Authentication.Internal.Validators;
using Privifen.Identity.Authentication.Options;
using Privifen.Identity.Communication.Authentication;
using Privifen.Identity.Communication.Authentication.TokenExchange;
using Privifen.Identity.Communication.Certificates;
using Privifen.Identity.Communication.Headers.UserAgent;
using Duende.AccessTokenManagement.OpenIdConnect;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Authentication.OAuth;
using Microsoft.AspNetCore.Authentication.OpenIdConnect;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Protocols.OpenIdConnect;
using Microsoft.IdentityModel.Tokens;

namespace Privifen.Identity.Authentication.Extensions
{
    public static class OidcCookieAuthenticationBuilderExtensions
    {
        /// <summary>
        /// All arguments are checked here, so a blank scheme name or a null callback throws at
        /// registration.
        /// </summary>
        public static AuthenticationBuilder AddObdeniaOidcCookie(this AuthenticationBuilder authBuilder, string oidcSchemeName, string cookieSchemeName, string machineForwardSchemeName, Action<IdentityAuthenticationOidcCookieOptions, IServiceProvider> configureOptions)
        {
            ArgumentNullException.ThrowIfNull(authBuilder);

            if (string.IsNullOrWhiteSpace(oidcSchemeName))
            {
                throw new ArgumentException("Cannot be null or whitespace.", nameof(oidcSchemeName));
            }

            if (string.IsNullOrWhiteSpace(cookieSchemeName))
            {
                throw new ArgumentException("Cannot be null or whitespace.", nameof(cookieSchemeName));
            }

            if (string.IsNullOrWhiteSpace(machineForwardSchemeName))
            {
                throw new ArgumentException("Cannot be null or whitespace.", nameof(machineForwardSchemeName));
            }

            ArgumentNullException.ThrowIfNull(configureOptions);

            // ??= keeps any default already set by an earlier configuration. Challenges and
            // sign-out go to OIDC, so signing out also goes through the OIDC handler's sign-out.
            authBuilder.Services.Configure<AuthenticationOptions>(o =>
            {
                o.DefaultScheme ??= cookieSchemeName;
                o.DefaultChallengeScheme ??= oidcSchemeName;
                o.DefaultSignOutScheme ??= oidcSchemeName;
            });

            // Configure steps run in registration order: the two bound sections, then the
            // authority fallback, and last the caller's callback, which can override anything set
            // before it.
            authBuilder.Services.AddOptions<IdentityAuthenticationOidcCookieOptions>(oidcSchemeName)
                .BindConfigurationFix("Identity:Authentication")
                .BindConfigurationFix("Identity:Authentication:OidcCookie")
                .Configure<IConfiguration>((o, configuration) =>
                    {
                        // Used only when the bound sections left Authority null. The
                        // ServiceLocations key is tried first, then a fixed local address.
                        o.Authority ??= configuration["ServiceLocations:IdentityServerBaseUri"] ?? "https://127.0.0.1:8812/";
                    }
                )
                .Configure(configureOptions);
            // Validates the options when a named instance is first built.
            authBuilder.Services.AddSingleton<IValidateOptions<IdentityAuthenticationOidcCookieOptions>, IdentityAuthenticationOidcCookieOptionsValidator>();

            /*
             * Inner OpenId Connect Scheme
             */

            authBuilder.AddOpenIdConnect(oidcSchemeName, _ => { });

            // The OIDC options are built from the named auth options, so they see values from
            // every step above, including the caller's callback.
            authBuilder.Services.AddOptions<OpenIdConnectOptions>(oidcSchemeName)
                .Configure<IOptionsMonitor<IdentityAuthenticationOidcCookieOptions>, IServiceProvider>((options, authOptionsMonitor, sp) =>
                    {
                        // Looked up by the OIDC scheme name, the same name these options were
                        // registered under.
                        IdentityAuthenticationOidcCookieOptions o = authOptionsMonitor.Get(oidcSchemeName);

                        options.Authority = o.Authority;
                        options.ClientId = o.AppId;
                        options.ClientSecret = o.AppSecret;

                        // Code flow: the handler redeems an authorization code at the token
                        // endpoint with the client id and secret.
                        options.ResponseType = OpenIdConnectResponseType.Code;
                        // Metadata refresh requests are honored at most once every 30 seconds.
                        options.RefreshInterval = TimeSpan.FromSeconds(30);

                        options.SaveTokens = true;
                        // Keeps JWT claim names such as sub as issued, instead of mapping them to
                        // long URI types.
                        options.MapInboundClaims = false;

                        // MapAll clears the action list before adding its own action, so it must
                        // come before the custom action and the deletions, or those would be lost.
                        options.ClaimActions.MapAll();
                        options.ClaimActions.Add(new CustomClaimAction("client_id", ClaimValueTypes.String, existingClaims =>
                                {
                                    // An existing non-blank client_id wins. Otherwise the first
                                    // aud value is used; for example aud "app-1" gives client_id
                                    // "app-1".
                                    if (!string.IsNullOrWhiteSpace(existingClaims.FirstOrDefault(c => c.Type == "client_id")?.Value))
                                    {
                                        return null;
                                    }

                                    string audience = existingClaims.FirstOrDefault(c => c.Type == "aud")?.Value;
                                    if (string.IsNullOrWhiteSpace(audience))
                                    {
                                        // If aud is missing or blank, no client_id can be derived,
                                        // so this throws.
                                        throw new SecurityTokenException("Failed to find audience claim in token. Cannot resolve client_id claim.");
                                    }

                                    return audience;
                                }
                            )
                        );

                        // Claim actions run in list order, so aud is deleted only after the
                        // client_id action has read it.
                        options.ClaimActions.DeleteClaims(new[]{ "iss", "nbf", "iat", "exp", "aud", "jti", "at_hash", "nonce" });

                        // Derived from the app id through ObdeniaResource.
                        options.Resource = new ObdeniaResource(o.AppId).Value;

                        // Clearing removes the handler's default scopes (openid and profile). Only
                        // openid and offline_access are requested, and offline_access asks for a
                        // refresh token.
                        options.Scope.Clear();
                        options.Scope.Add("openid");
                        options.Scope.Add("offline_access");

                        // Replaces the default builder so the nonce cookie has no expiry. Its name
                        // and path come from the session cookie settings.
                        options.NonceCookie = new NonceSessionCookieBuilder(options);
                        // The handler appends a per-request suffix to this name, so several logins
                        // in progress don't overwrite each other's cookies.
                        options.NonceCookie.Name = $"{o.Cookie.SessionCookieName}.nonce.";
                        options.NonceCookie.Path = o.Cookie.SessionCookiePath;

                        // The nonce check accepts nonces up to 365 days old. The nonce cookie
                        // itself lasts only for the browser session.
                        options.ProtocolValidator.NonceLifetime = TimeSpan.FromDays(365);

                        options.CorrelationCookie = new CorrelationSessionCookieBuilder(options);
                        options.CorrelationCookie.Name = $"{o.Cookie.SessionCookieName}.corr.";
                        options.CorrelationCookie.Path = o.Cookie.SessionCookiePath;

                        // Raised from the 15-minute default, so a login left open in the browser
                        // can still complete. The correlation cookie expiry this would set is
                        // cleared by its builder.
                        options.RemoteAuthenticationTimeout = TimeSpan.FromDays(365);

                        // The events get the scheme name and the options monitor, so they can look
                        // up this scheme's finished options.
                        options.Events = new IdentityAuthenticationOidcEvents(oidcSchemeName, sp.GetRequiredService<IOptionsMonitor<OpenIdConnectOptions>>());

                        // Bearer or non-browser requests go to the machine scheme. Returning null
                        // keeps the request in this scheme.
                        options.ForwardDefaultSelector = context => context.IsBearerRequest() || !context.IsBrowserRequest() ? machineForwardSchemeName : null;

                        IdentityCommunicationUserAgentOptions userAgentOptions = new IdentityCommunicationUserAgentOptions
                        {
                            InformationalAssemblyInfos = new List<UserAgentAssemblyInfo> { Constants.UserAgents.LibraryInfo },
                        };

                        // Metadata and token calls to the authority go through this handler chain.
                        // The inner socket handler does not store cookies.
                        options.BackchannelHttpHandler = new ProductInfoHeaderDelegatingHandler(userAgentOptions)
                        {
                            InnerHandler = new SocketsHttpHandler { UseCookies = false }.ConfigureCertificateValidation(null)
                        };
                    }
                );

            /*
             * Communication Service
             */

            authBuilder.Services.AddObdeniaCommunication((o, sp) =>
                {
                    // Read from the same named options, so the communication service uses the OIDC
                    // app's credentials and authority.
                    IdentityAuthenticationOidcCookieOptions cookieOptions = sp.GetRequiredService<IOptionsMonitor<IdentityAuthenticationOidcCookieOptions>>().Get(oidcSchemeName);
                    o.Authentication.AppId = cookieOptions.AppId;
                    o.Authentication.AppSecret = cookieOptions.AppSecret;
                    o.Authentication.Authority = cookieOptions.Authority;
                }
            );

            /*
             * Cookie Scheme
             */

            authBuilder.Services.TryAddSingleton<ITokenValidator, TokenValidator>();

            // Registered without inline setup; the named Configure and PostConfigure below fill in
            // its options.
            authBuilder.AddCookie(cookieSchemeName);

            // Named options for the client used by the cookie events. Here Resource is the raw app
            // id, unlike the OIDC Resource, which is built through ObdeniaResource.
            authBuilder.Services.AddOptions<IdentityCommunicationHttpClientOptions>(IdentityAuthenticationCookieEvents.ClientName)
                .Configure<IOptionsMonitor<IdentityAuthenticationOidcCookieOptions>>((o, authOptionsMonitor) =>
                    {
                        IdentityAuthenticationOidcCookieOptions cookieOptions = authOptionsMonitor.Get(oidcSchemeName);
                        o.Authentication.AppId = cookieOptions.AppId;
                        o.Authentication.AppSecret = cookieOptions.AppSecret;
                        o.Authentication.Authority = cookieOptions.Authority;
                        o.Resource = cookieOptions.AppId;
                    }
                );

            authBuilder.Services.AddOptions<CookieAuthenticationOptions>(cookieSchemeName)
                .Configure<IOptionsMonitor<IdentityAuthenticationOidcCookieOptions>, IServiceProvider>((options, authOptionsMonitor, sp) =>
                    {
                        IdentityAuthenticationOidcCookieOptions o = authOptionsMonitor.Get(oidcSchemeName);
                        // A fixed lifetime with sliding expiration off, so the session ends a set
                        // time after sign-in no matter how active the user is.
                        options.ExpireTimeSpan = IdentityAuthenticationOptions.SessionLifetime;
                        options.SlidingExpiration = false;

                        options.Cookie.Name = o.Cookie.SessionCookieName;
                        options.Cookie.Path = o.Cookie.SessionCookiePath;

                        // Challenges go to OIDC by default, so these paths apply only when the
                        // cookie scheme is asked to challenge or sign out directly.
                        options.LoginPath = "/login";
                        options.LogoutPath = "/logout";

                        // Same forwarding rule as the OIDC scheme, so bearer and non-browser
                        // requests skip the cookie handler.
                        options.ForwardDefaultSelector = context => context.IsBearerRequest() || !context.IsBrowserRequest() ? machineForwardSchemeName : null;

                        // These services are resolved once, when the named options are built, and
                        // are then held by the events object for as long as the options are
                        // cached.
                        options.Events = new IdentityAuthenticationCookieEvents(
                            oidcSchemeName,
                            sp.GetRequiredService<ITokenExchangeTokenEndpointService>(),
                            sp.GetRequiredService<ITokenExchangeTokenRequestSynchronization>(),
                            sp.GetRequiredService<IUserTokenEndpointService>(),
                            sp.GetRequiredService<IUserTokenRequestSynchronization>(),
                            sp.GetRequiredService<ITokenValidator>(),
                            sp.GetRequiredService<IOptionsMonitor<OpenIdConnectOptions>>(),
                            sp.GetRequiredService<ILogger<IdentityAuthenticationCookieEvents>>()
                        );
                    }
                )
                .PostConfigure<IOptionsMonitor<IdentityAuthenticationOidcCookieOptions>, IServiceProvider>((options, authOptionsMonitor, sp) =>
                    {
                        // PostConfigure runs after every Configure step, so no Configure callback
                        // can overwrite the session store set here.
                        IdentityAuthenticationOidcCookieOptions o = authOptionsMonitor.Get(oidcSchemeName);

                        // A server-side ticket store is used only when a retriever exists and
                        // returns a cache. Otherwise the whole ticket stays in the cookie.
                        if (o.Cookie.DistributedTicketCacheRetriever?.Invoke(sp) is { } cache)
                        {
                            options.SessionStore = new DistributedCacheTicketStore(cache, "AuthSession-", "sid");
                        }
                    }
                );

            return authBuilder;
        }

        /// <summary>
        /// The nonce cookie is HttpOnly and secure-only. SameSite None lets the browser send it on
        /// the cross-site callback from the authority, and IsEssential keeps consent policies from
        /// suppressing it.
        /// </summary>
        private sealed class NonceSessionCookieBuilder : RequestPathBaseCookieBuilder
        {
            private readonly OpenIdConnectOptions options;

            public NonceSessionCookieBuilder(OpenIdConnectOptions options)
            {
                this.options = options;
                HttpOnly = true;
                SameSite = SameSiteMode.None;
                SecurePolicy = CookieSecurePolicy.Always;
                IsEssential = true;
            }

            /// <summary>
            /// The base builder uses this only when Path is null: it joins the request path base
            /// with the callback path.
            /// </summary>
            protected override string AdditionalPath => options.CallbackPath;

            public override CookieOptions Build(HttpContext context, DateTimeOffset expiresFrom)
            {
                CookieOptions opts = base.Build(context, expiresFrom);
                // Clearing Expires makes this a session cookie, dropping the expiry the base
                // builder computed from expiresFrom.
                opts.Expires = default;
                return opts;
            }
        }

        /// <summary>
        /// Same settings as the nonce builder, used for the correlation cookie. It takes
        /// RemoteAuthenticationOptions, since only CallbackPath is read.
        /// </summary>
        private sealed class CorrelationSessionCookieBuilder : RequestPathBaseCookieBuilder
        {
            private readonly RemoteAuthenticationOptions options;

            public CorrelationSessionCookieBuilder(RemoteAuthenticationOptions options)
            {
                this.options = options;
                HttpOnly = true;
                SameSite = SameSiteMode.None;
                SecurePolicy = CookieSecurePolicy.Always;
                IsEssential = true;
            }

            protected override string AdditionalPath => options.CallbackPath;

            public override CookieOptions Build(HttpContext context, DateTimeOffset expiresFrom)
            {
                CookieOptions cookieOptions = base.Build(context, expiresFrom);
                // As with the nonce cookie, the correlation cookie lasts only for the browser
                // session.
                cookieOptions.Expires = default;
                return cookieOptions;
            }
        }
    }
}
