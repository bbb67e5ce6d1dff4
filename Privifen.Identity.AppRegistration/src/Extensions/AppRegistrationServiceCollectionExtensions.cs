/*
 * Wires up everything dynamic app registration needs. It binds options from the
 * Identity:AppRegistration section and then applies the caller's delegate. It adds a validator
 * that runs when the options are first built, plus the secret facade and both built-in secret
 * providers. Last, it adds a typed HTTP client for IIdentityAppRegistrant that points at the local
 * identity server.
 */
using Privifen.Identity.AppRegistration.Abstractions;
using Privifen.Identity.AppRegistration.Internal;
using Privifen.Identity.AppRegistration.Internal.SecretProviders;
using Privifen.Identity.Communication.Authentication;
using Privifen.ServicePlatform.Utility.FileSystem;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using System;
using System.IO;

namespace Privifen.Identity.AppRegistration.Extensions;

public static class AppRegistrationServiceCollectionExtensions
{
    public static IServiceCollection AddIdentityApplicationRegistration(this IServiceCollection services, Action<ApplicationRegistrationOptions, IServiceProvider> configureOptions)
    {
        ArgumentNullException.ThrowIfNull(services);
        ArgumentNullException.ThrowIfNull(configureOptions);

        // Configuration binding is added before the caller's delegate, so values the delegate sets
        // override values read from configuration.
        services.AddOptions<ApplicationRegistrationOptions>()
            .BindConfigurationFix(ApplicationRegistrationOptions.ConfigurationSectionName)
            .Configure(configureOptions);
        services.AddSingleton<IValidateOptions<ApplicationRegistrationOptions>, ApplicationRegistrationOptionsValidator>();

        services.AddSingleton<IIdentityAppRegistrationSecretFacade, IdentityAppRegistrationSecretFacade>();

        services.AddSingleton<OptionsIdentityAppRegistrationSecretProvider>();

        // This provider is registered as a ready-made instance, so its data folder is fixed here
        // and not taken from options. The facade resolves it by its concrete type.
        services.AddSingleton(new DataProtectionIdentityAppRegistrationSecretProvider(Path.Combine(
            ServicePaths.PrivifenProgramDataFolderPath,
            "IdentityServer")));

        services.AddObdeniaCommunication()
            .AddObdeniaHttpClient<IIdentityAppRegistrant, IdentityAppRegistrant>((options, sp) =>
            {
                var configuration = sp.GetRequiredService<Microsoft.Extensions.Configuration.IConfiguration>();
                // When this configuration key is missing, a hard-coded loopback base address is
                // used instead.
                var baseUri = configuration.GetValue<Uri>("ServiceLocations:LocalIdentityServerBaseUri")
                    ?? new Uri("https://127.0.0.1:8812/");
                options.ConfigureClient = client =>
                {
                    client.BaseAddress = baseUri;
                };
                // Adds this library's assembly info to the User-Agent header of every request made
                // by the registrant's client.
                options.Headers.UserAgent.InformationalAssemblyInfos.Add(Constants.UserAgents.LibraryInfo);
            });

        return services;
    }
}
