/*
 * Registers a Fusion-backed claims extender on an ASP.NET Core authentication builder. Caller
 * options, a typed HTTP client for the Fusion service and the extender itself go into the same
 * service collection. The wrapper-builder overload reuses the base overload, so both paths
 * register the same services.
 */
using System;

using Privifen.Identity.Authentication.ClaimsExtensions.Fusion.Internal;
using Privifen.Identity.Authentication.Extensions;
using Privifen.Identity.Communication.Authentication;

using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Privifen.Identity.Authentication.ClaimsExtensions.Fusion.Extensions;

public static class ClaimsExtensionsAuthenticationBuilderExtensions
{
    public static AuthenticationBuilder AddFusionUserClaimsExtensions(
        this AuthenticationBuilder authBuilder,
        Action<FusionUserClaimsExtensionOptions, IServiceProvider>? configureOptions = null
        )
    {
        _ = authBuilder ?? throw new ArgumentNullException(nameof(authBuilder));

        // The callback runs only when the options are first resolved, so it can read other
        // services; with a null callback the options keep their defaults.
        _ = authBuilder.Services.AddOptions<FusionUserClaimsExtensionOptions>()
            .Configure<IServiceProvider>((o, sp)
                => configureOptions?.Invoke(o, sp)
                );

        _ = authBuilder.Services
            .AddObdeniaCommunication()
            .AddObdeniaHttpClient<IFusionClient, FusionClient>((o, sp) =>
            {
                IConfiguration configuration = sp.GetRequiredService<IConfiguration>();
                // A missing config key falls back to a fixed local base URI rather than failing at
                // startup.
                Uri baseUri = configuration.GetValue<Uri>("ServiceLocations:FusionBaseUri")
                    ?? new Uri("https://127.0.0.1:8811/")
                    ;

                // Relative URI rules apply here: a base ending in "/svc/" gives
                // "/svc/pub/private/", but "/svc" without the slash drops that segment and gives
                // "/pub/private/".
                o.ConfigureClient = (client)
                    => client.BaseAddress = new Uri(baseUri, "pub/private/");

                // Calls from this client authenticate with a client-credentials token for the
                // Fusion resource, not with the signed-in user's token.
                o.AuthType = IdentityCommunicationAuthType.ClientCredentialsToken;
                o.Resource = ObdeniaResource.Fusion;

                o.Headers.UserAgent
                    .InformationalAssemblyInfos
                    .Add(Constants.UserAgents.LibraryInfo);
            });

        return authBuilder.AddClaimsExtensions<FusionUserClaimsExtender>();
    }

    /// <summary>
    /// Lets the Fusion extender be chained on the library's own builder by passing its wrapped
    /// AuthenticationBuilder to the overload above and returning the wrapper.
    /// </summary>
    public static IIdentityAuthenticationBuilder AddFusionUserClaimsExtensions(
        this IIdentityAuthenticationBuilder authBuilder,
        Action<FusionUserClaimsExtensionOptions, IServiceProvider>? configureOptions = null
        )
    {
        _ = authBuilder ?? throw new ArgumentNullException(nameof(authBuilder));

        _ = AddFusionUserClaimsExtensions(authBuilder.Builder, configureOptions);

        return authBuilder;
    }
}
