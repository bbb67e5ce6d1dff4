using System.IO.Abstractions;
using Privifen.UpdaterClient.Services.LocalSystem.CommandLineServices;
using Privifen.UpdaterClient.Services.LocalSystem.SystemProgramsServices;
using Privifen.UpdaterClient.Services.LocalSystem.SystemProgramsServices.Linux;
using Privifen.UpdaterClient.Services.Permissions;
using Privifen.UpdaterClient.WebHost.Common.Extensions;
using Privifen.UpdaterClient.WebHost.Linux.Options;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Privifen.UpdaterClient.WebHost.Linux.Extensions;

/// <summary>
/// Provides Linux-specific extensions to IServiceCollection.
/// </summary>
public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Registers services with the dependency injection service, allowing for pick-up of service
    /// options from the appsettings.json region named 'Linux'.
    /// <paramref name="configuration">The application configuration.</paramref>.
    /// </summary>
    /// <param name="services">The service collection.</param>
    /// <param name="configuration">Application configuration properties.</param>
    /// <returns>IServiceCollection.</returns>
    public static IServiceCollection ConfigureLinuxServiceOptions(this IServiceCollection services, IConfiguration configuration)
    {
        // Fails fast with an ArgumentNullException instead of failing inside the shared options
        // helper.
        if (services == null)
        {
            throw new ArgumentNullException(nameof(services));
        }

        // ServiceLocations binds from its own section and is listed by --help beside the shared
        // options registered above.
        return services.ConfigureServiceOptions<ServiceLocations>(configuration, registerTypeWithHelpCommand: true);
    }

    /// <summary>
    /// Extension method used to register all permission services.
    /// </summary>
    /// <param name="services">The service collection.</param>
    /// <returns>IServiceCollection.</returns>
    public static IServiceCollection AddPermissionService(this IServiceCollection services)
    {
        // Transient, so each resolution builds a new PermissionService with its own logger.
        services.AddTransient<IPermissionService>(serviceProvider =>
        {
            var loggerFactory = serviceProvider.GetRequiredService<ILoggerFactory>();
            var options = serviceProvider.GetRequiredService<IOptions<ServiceLocations>>().Value;
            return new PermissionService(
                loggerFactory.CreateLogger<PermissionService>(),
                serviceProvider.GetRequiredService<IFileSystem>());
        });

        return services;
    }

    /// <summary>
    /// Extension method used to register all SystemPrograms services.
    /// </summary>
    /// <param name="services">The service collection.</param>
    /// <returns>IServiceCollection.</returns>
    public static IServiceCollection AddSystemProgramsService(this IServiceCollection services)
    {
        // Singleton. It needs IHostApplicationLifetime and ICommandLineService to be registered,
        // and ICommandLineService is registered in Startup.
        return services.AddSingleton<ISystemProgramsService>(serviceProvider =>
        {
            var loggerFactory = serviceProvider.GetRequiredService<ILoggerFactory>();

            // Given the same packages directory as the package, download and execute services.
            return new SystemProgramsService(
                loggerFactory.CreateLogger<SystemProgramsService>(),
                serviceProvider.GetRequiredService<IFileSystem>(),
                serviceProvider.GetRequiredService<IHostApplicationLifetime>(),
                serviceProvider.GetRequiredService<ICommandLineService>(),
                Constants.Filesystem.PackagesDirectory);
        });
    }
}
