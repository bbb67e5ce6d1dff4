/*
 * Registers the shared authentication options and returns one builder per service collection. Each
 * call adds option steps for IdentityAuthenticationOptions in order: BindConfigurationFix with the
 * "Identity:Authentication" key, then an Authority fallback from configuration, then the caller's
 * action, so each later step sees what the earlier ones set. The builder that wraps
 * AddAuthentication is kept in a static dictionary keyed by the collection. A repeat call on the
 * same collection still adds its option steps, but it gets the first builder back and does not
 * register the validator again.
 */
using System;
using System.Collections.Concurrent;
using Privifen.Identity.Authentication.Internal.Validators;
using Privifen.Identity.Authentication.Options;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace Privifen.Identity.Authentication.Extensions;

/// <summary>Extension methods for <see cref="IServiceCollection"/>.</summary>
public static class AuthenticationServiceCollectionExtensions
{
    #region Data

    /// <summary>
    /// One builder per service collection; nothing in this class removes entries.
    /// </summary>
    private static readonly ConcurrentDictionary<IServiceCollection, IIdentityAuthenticationBuilder> Builders = new();

    #endregion

    #region Methods

    /// <summary>Configures authentication.</summary>
    /// <param name="services">The services.</param>
    /// <param name="configureOptions">The action for configuring the options with the instance of <see cref="System.IServiceProvider"/> for resolving services.</param>
    /// <returns>The instance of <see cref="IIdentityAuthenticationBuilder"/> for chaining other method calls.</returns>
    public static IIdentityAuthenticationBuilder AddObdeniaAuthentication(this IServiceCollection services, Action<IdentityAuthenticationOptions, IServiceProvider> configureOptions)
    {
        ArgumentNullException.ThrowIfNull(services);

        services
            .AddOptions<IdentityAuthenticationOptions>()
            .BindConfigurationFix("Identity:Authentication")
            .Configure<IConfiguration>((o, configuration) =>
            {
                // Authority is filled only if it is still null: first from
                // ServiceLocations:IdentityServerBaseUri, otherwise from the literal default. The
                // caller's action runs after this and can still replace it.
                o.Authority ??= configuration["ServiceLocations:IdentityServerBaseUri"] ?? "https://127.0.0.1:8812/";
            })
            .Configure(configureOptions);

        // On a second call for the same collection, the option steps above are already queued, so
        // the configure actions of both callers apply to the one options instance.
        if (Builders.TryGetValue(services, out IIdentityAuthenticationBuilder? builder))
            return builder;

        services.AddSingleton<IValidateOptions<IdentityAuthenticationOptions>, IdentityAuthenticationOptionsValidator>();
        builder = new IdentityAuthenticationBuilder(services.AddAuthentication());
        Builders[services] = builder;

        return builder;
    }

    #endregion
}
