/*
 * Registers the updater client's options and services in the dependency-injection container. Most
 * services are singletons built by factory lambdas, so paths known at startup can be passed to
 * constructors alongside container-resolved loggers and IFileSystem. Each factory runs on first
 * resolution, so the services it requests must be registered by then or GetRequiredService throws.
 * The lifecycle registration exposes four workers both individually and as an
 * IEnumerable<IWorker>. UxClientConfiguration wires the about page, SPA static files and reverse
 * proxy.
 */
using System;
using System.Collections.Generic;

using Privifen.ServicePlatform.Hosting.Environment;
using Privifen.UpdaterClient.Options;
using Privifen.UpdaterClient.Services.Announcement;
using Privifen.UpdaterClient.Services.CredentialServices;
using Privifen.UpdaterClient.Services.Config;
using Privifen.UpdaterClient.Services.DeploymentData;
using Privifen.UpdaterClient.Services.Execute;
using Privifen.UpdaterClient.Services.Download;
using Privifen.UpdaterClient.Services.LocalSystem.DataProtectionServices;
using Privifen.UpdaterClient.Services.LocalSystem.SystemProgramsServices;
using Privifen.UpdaterClient.Services.Package;
using Privifen.UpdaterClient.Services.Server;
using Privifen.UpdaterClient.WebHost.Common.BackgroundServices;
using Privifen.UpdaterClient.WebHost.Common.Options;
using Privifen.UpdaterClient.Worker;

using Privifen.WebPlatform.ServiceProxy;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Privifen.UpdaterClient.WebHost.Common.Extensions
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Binds ServiceLogging and ServiceSettings, each from the configuration section named
        /// after its class, and records both types as HelpOptions.
        /// </summary>
        public static IServiceCollection ConfigureServiceOptions(
            this IServiceCollection services,
            IConfiguration configuration
        )
        {
            if (services == null)
            {
                throw new ArgumentNullException(nameof(services));
            }

            return services.ConfigureServiceOptions<ServiceLogging>(configuration, true)
                .ConfigureServiceOptions<ServiceSettings>(configuration, true);
        }

        public static IServiceCollection ConfigureServiceOptions<TOption>(
            this IServiceCollection services,
            IConfiguration configuration,
            bool registerTypeWithHelpCommand
        ) where TOption : class
        {
            // The section name is the type's simple name without namespace, so ServiceSettings
            // binds the "ServiceSettings" section.
            services.Configure<TOption>(configuration.GetSection(typeof(TOption).Name));
            if (registerTypeWithHelpCommand)
            {
                // Every call adds another HelpOptions singleton. Resolving
                // IEnumerable<HelpOptions> yields one per options type, while resolving a single
                // HelpOptions yields the last one registered.
                services.AddSingleton(new HelpOptions { Type = typeof(TOption) });
            }

            return services;
        }

        public static IServiceCollection AddConfigService(this IServiceCollection services, string configFilePath)
        {
            // The lambda captures configFilePath. One ConfigService is created on first resolution
            // and shared afterwards. Its logger comes from
            // ILoggerFactory.CreateLogger<ConfigService>, the same category as
            // ILogger<ConfigService>.
            services.AddSingleton<IConfigService>(serviceProvider =>
            {
                var logger = serviceProvider.GetRequiredService
                    <Microsoft.Extensions.Logging.ILoggerFactory>()
                    .CreateLogger<ConfigService>();

                var fileSystem = serviceProvider.GetRequiredService<System.IO.Abstractions.IFileSystem>();

                return new ConfigService(logger, fileSystem, configFilePath);
            });

            return services;
        }

        public static IServiceCollection AddCredentialService(
            this IServiceCollection services,
            string machineConfigFilePath
        )
        {
            // This factory needs IConfigService and IDataProtectionService registered before the
            // first resolution of ICredentialService.
            services.AddSingleton<ICredentialService>(serviceProvider =>
            {
                var logger = serviceProvider.GetRequiredService
                    <Microsoft.Extensions.Logging.ILoggerFactory>()
                    .CreateLogger<CredentialService>();

                var fileSystem = serviceProvider.GetRequiredService<System.IO.Abstractions.IFileSystem>();

                var configService = serviceProvider.GetRequiredService<IConfigService>();

                var dataProtectionService = serviceProvider.GetRequiredService<IDataProtectionService>();

                return new CredentialService(logger, configService, fileSystem, dataProtectionService, machineConfigFilePath);
            });

            return services;
        }

        public static IServiceCollection AddDeploymentDataService(
            this IServiceCollection services,
            string deploymentInfoFilepath,
            string deploymentStatusFilepath,
            string deploymentLogFilepath
        )
        {
            // The three paths are passed in info, status, log order. All three are strings, so
            // swapping them at the call site would still compile.
            services.AddSingleton<IDeploymentDataService>(serviceProvider =>
            {
                var logger = serviceProvider.GetRequiredService<Microsoft.Extensions.Logging.ILogger<DeploymentDataService>>();

                var fileSystem = serviceProvider.GetRequiredService<System.IO.Abstractions.IFileSystem>();

                return new DeploymentDataService(logger, fileSystem, deploymentInfoFilepath, deploymentStatusFilepath, deploymentLogFilepath);
            });

            return services;
        }

        public static IServiceCollection AddPackageService(
            this IServiceCollection services,
            string packagesDirectory
        )
        {
            services.AddSingleton<IPackageService>(serviceProvider =>
            {
                var logger = serviceProvider.GetRequiredService<Microsoft.Extensions.Logging.ILogger<PackageService>>();

                var fileSystem = serviceProvider.GetRequiredService<System.IO.Abstractions.IFileSystem>();

                return new PackageService(logger, fileSystem, packagesDirectory);
            });

            return services;
        }

        /// <summary>
        /// Expression-bodied, so it returns AddSingleton's result, which is the same collection.
        /// This factory needs IServerService and IDeploymentDataService at first resolution.
        /// </summary>
        public static IServiceCollection AddDownloadService(
            this IServiceCollection services,
            string packagesDirectory
        ) =>
            services.AddSingleton<IDownloadService>(serviceProvider =>
            {
                var serverService = serviceProvider.GetRequiredService<IServerService>();

                var logger = serviceProvider.GetRequiredService<Microsoft.Extensions.Logging.ILogger<DownloadService>>();

                var deploymentDataService = serviceProvider.GetRequiredService<IDeploymentDataService>();

                var fileSystem = serviceProvider.GetRequiredService<System.IO.Abstractions.IFileSystem>();

                return new DownloadService(serverService, logger, deploymentDataService, fileSystem, packagesDirectory);
            });

        public static IServiceCollection AddVenusCertificateValidation(
            this IServiceCollection services,
            string programDataFolderPath)
            => services.AddSingleton<IVenusCertificateValidation>(serviceProvider =>
            {
                var loggerFactory = serviceProvider.GetRequiredService<Microsoft.Extensions.Logging.ILoggerFactory>();
                var logger = serviceProvider.GetRequiredService<Microsoft.Extensions.Logging.ILogger<VenusCertificateValidation>>();
                return new VenusCertificateValidation(logger, programDataFolderPath);
            });
        public static IServiceCollection AddExecuteService(
            this IServiceCollection services,
            string packagesDirectory,
            string pathToMsiExec
        ) =>
            services.AddSingleton<IExecuteService>(serviceProvider =>
            {
                var logger = serviceProvider.GetRequiredService<Microsoft.Extensions.Logging.ILogger<ExecuteService>>();

                var announcementService = serviceProvider.GetRequiredService<IAnnouncementService>();

                var fileSystem = serviceProvider.GetRequiredService<System.IO.Abstractions.IFileSystem>();

                var systemProgramsService = serviceProvider.GetRequiredService<ISystemProgramsService>();

                return new ExecuteService(logger, announcementService, fileSystem, systemProgramsService, packagesDirectory, pathToMsiExec);
            });

        public static IServiceCollection AddUpdaterClientLifeCycleTask(this IServiceCollection services)
        {
            // explicitly register workers so they can be retrieved individually and the list of them can be retrieved
            services.AddSingleton<IClientStatusReportingWorker, ClientStatusReportingWorker>();
            services.AddSingleton<IServerDeploymentMonitoringWorker, ServerDeploymentMonitoringWorker>();
            services.AddSingleton<DeploymentStatusReportingWorker>();
            services.AddSingleton<DeploymentWorker>();

            // Each worker is fetched by the same service type it was registered under, so the
            // array holds the same singleton instances that individual resolution returns, in the
            // order listed.
            services.AddSingleton<IEnumerable<IWorker>>(serviceProvider =>
            {
                return new IWorker[]
                {
                    serviceProvider.GetRequiredService<IClientStatusReportingWorker>(),
                    serviceProvider.GetRequiredService<IServerDeploymentMonitoringWorker>(),
                    serviceProvider.GetRequiredService<DeploymentStatusReportingWorker>(),
                    serviceProvider.GetRequiredService<DeploymentWorker>(),
                };
            });

            // AddHostedService makes the host start and stop UpdaterClientLifeCycle with the
            // application.
            services.AddHostedService<UpdaterClientLifeCycle>();

            return services;
        }

        /// <summary>
        /// Carries one options type recorded by ConfigureServiceOptions when
        /// registerTypeWithHelpCommand is true.
        /// </summary>
        public class HelpOptions
        {
            public Type Type { get; set; }
        }
    }

    /// <summary>
    /// Registers the web UI pieces: the about page, SPA static file options and the reverse proxy.
    /// </summary>
    public static class UxClientConfiguration
    {
        public static Microsoft.Extensions.DependencyInjection.IServiceCollection ConfigureUxClient(
            this Microsoft.Extensions.DependencyInjection.IServiceCollection services,
            Microsoft.Extensions.Configuration.IConfiguration configuration
        )
        {
            // Lists this assembly on the about page under the display name "Updater Client
            // Service".
            services.AddAboutPage()
                .AddAssembly(typeof(UxClientConfiguration).Assembly, "Updater Client Service");

            // SPA static files bind from "Spa:StaticFiles" and the SPA builder from
            // "Spa:BuilderOptions". Options are applied when first read, so registering them
            // before AddSpaStaticFiles is not order-sensitive.
            services.Configure<Microsoft.AspNetCore.SpaServices.StaticFiles.SpaStaticFilesOptions>(configuration.GetSection("Spa:StaticFiles"));

            services.Configure<Microsoft.AspNetCore.SpaServices.SpaOptions>(configuration.GetSection("Spa:BuilderOptions"));

            services.AddSpaStaticFiles();

            // AddServiceProxyCore extends the builder returned by AddReverseProxy, so the two
            // calls must stay chained.
            services.AddReverseProxy()
                .AddServiceProxyCore();

            return services;
        }
    }
}
