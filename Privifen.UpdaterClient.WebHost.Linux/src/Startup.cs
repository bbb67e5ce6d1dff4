/*
 * Composes the Linux web host. ConfigureServices binds shared and Linux options, sets up
 * authentication and URL-segment API versioning, and registers Linux implementations of the local
 * system services. It points the config, credential, deployment, package and certificate services
 * at fixed paths under the program data folder, and queues SelfUpdateCleanup as a startup task.
 * Configure then adds Swagger and the shared web host pipeline, passing an optional Angular CLI
 * URL from configuration.
 */
using System.IO.Abstractions;
using Privifen.ServicePlatform.StartupTasks;
using Privifen.UpdaterClient.Services.Announcement;
using Privifen.UpdaterClient.Services.Deployment;
using Privifen.UpdaterClient.Services.LocalSystem.CommandLineServices;
using Privifen.UpdaterClient.Services.LocalSystem.CommandLineServices.Linux;
using Privifen.UpdaterClient.Services.LocalSystem.DataProtectionServices;
using Privifen.UpdaterClient.Services.LocalSystem.DataProtectionServices.Linux;
using Privifen.UpdaterClient.Services.LocalSystem.HardwareInfoServices;
using Privifen.UpdaterClient.Services.LocalSystem.HardwareInfoServices.Linux;
using Privifen.UpdaterClient.Services.LocalSystem.OSInfoServices;
using Privifen.UpdaterClient.Services.LocalSystem.OSInfoServices.Linux;
using Privifen.UpdaterClient.Services.LocalSystem.ServiceStateServices;
using Privifen.UpdaterClient.Services.LocalSystem.ServiceStateServices.Linux;
using Privifen.UpdaterClient.Services.LocalSystem.SystemProgramsServices;
using Privifen.UpdaterClient.Services.LocalSystem.SystemProgramsServices.Linux;
using Privifen.UpdaterClient.Services.Permissions;
using Privifen.UpdaterClient.Services.Products;
using Privifen.UpdaterClient.Services.Server;
using Privifen.UpdaterClient.Services.Status;
using Privifen.UpdaterClient.WebHost.Common.Extensions;
using Privifen.UpdaterClient.WebHost.Linux.Extensions;
using Privifen.UpdaterClient.WebHost.Linux.StartupTasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.DataProtection;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Versioning;
using Microsoft.AspNetCore.Mvc.Versioning.Conventions;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.FeatureManagement;

namespace Privifen.UpdaterClient.WebHost.Linux
{
    /// <summary>
    /// Application startup class
    /// </summary>
    public class Startup
    {
        /// <summary>
        /// Kept for both ConfigureServices and Configure.
        /// </summary>
        private readonly IConfiguration configuration;

        /// <summary>
        /// Initializes a new instance of the <see cref="Startup" /> class.
        /// </summary>
        /// <param name="configuration">Application configuration properties.</param>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="configuration"/> is null.</exception>
        public Startup(IConfiguration configuration)
        {
            this.configuration = configuration
                ?? throw new ArgumentNullException(nameof(configuration));
        }

        /// <summary>
        /// Registers services with the dependency injection service.
        /// </summary>
        /// <param name="services">The application's service collection.</param>
        public void ConfigureServices(IServiceCollection services)
        {
            services.AddFeatureManagement();

            services.ConfigureServiceOptions(this.configuration);
            // Binds ServiceLocations, which adds to the shared options registered above.
            services.ConfigureLinuxServiceOptions(this.configuration);

            services.ConfigureAuthentication(this.configuration);

            services.AddAuthentication();

            // Versions come from a URL path segment or from the controller's namespace; requests
            // with no version fall back to the default version.
            services.AddApiVersioning(o =>
            {
                o.ApiVersionReader = new UrlSegmentApiVersionReader();
                o.Conventions.Add(new VersionByNamespaceConvention());
                o.AssumeDefaultVersionWhenUnspecified = true;
            });

            // One shared file system abstraction, also resolved by the permission and system
            // programs factories.
            services.AddSingleton<IFileSystem, FileSystem>();

            services.AddConfigService(Constants.Filesystem.ConfigFilePath);

            // The factory runs on first resolution, so it can use the IDataProtectionProvider
            // registered further below.
            services.AddSingleton<IDataProtectionService>(serviceProvider =>
            {
                // Only protectors with this same purpose string, under the same application name,
                // can unprotect the data; changing either makes previously protected data
                // unreadable.
                var protector = serviceProvider.GetRequiredService<IDataProtectionProvider>().CreateProtector(
                    "Privifen.UpdaterClient.WebHost");
                return new DataProtectionService(protector);
            });

            // Credentials are kept in machineConfig.json, separate from the general config.json
            // above.
            services.AddCredentialService(Constants.Filesystem.MachineConfigFilePath);

            services.AddHttpClients();

            services.AddSingleton<ICommandLineService, CommandLineService>();

            services.AddSingleton<IServiceStateService, ServiceStateService>();

            services.AddSingleton<IOSInfoService, OSInfoService>();

            services.AddSingleton<IHardwareInfoService, HardwareInfoService>();

            services.AddSingleton<IStatusService, StatusService>();

            services.AddSingleton<IServerService, ServerService>();

            services.AddSingleton<IProductsService, ProductsService>();

            services.AddSingleton<IDeploymentService, DeploymentService>();

            // Deployment info, status and log each get their own file under the deployment
            // directory.
            services.AddDeploymentDataService(
                Constants.Filesystem.DeploymentInfoFilepath,
                Constants.Filesystem.DeploymentStatusFilepath,
                Constants.Filesystem.DeploymentLogFilepath);

            // SelfUpdateCleanup removes crontab lines mentioning "updaterclient" when the host
            // starts.
            services.AddStartupTaskQueue()
                .EnqueueTask<SelfUpdateCleanup>();

            // Package, download and execute services all work in the same packages directory,
            // which SystemProgramsService is also given.
            services.AddPackageService(Constants.Filesystem.PackagesDirectory);

            services.AddDownloadService(Constants.Filesystem.PackagesDirectory);

            services.AddExecuteService(Constants.Filesystem.PackagesDirectory, string.Empty);

            services.AddPermissionService();

            services.AddSystemProgramsService();

            services.AddVenusCertificateValidation(Constants.Filesystem.ProgramDataFolderPath);

            services.AddSingleton<IAnnouncementService, EmptyAnnouncementService>();

            services.ConfigureUxClient(this.configuration);

            services.AddMemoryCache();

            // Controllers serialize JSON with Newtonsoft.Json rather than System.Text.Json.
            services.AddControllers()
                .AddNewtonsoftJson();

            services.ConfigureServiceSwaggerDocumentation();

            // The application name isolates this app's data protection keys; the protector created
            // above depends on it.
            services.AddDataProtection()
                .SetApplicationName("UpdaterClient");

            services.AddUpdaterClientLifeCycleTask();
        }

        /// <summary>
        /// Configures the HTTP request pipeline.
        /// </summary>
        /// <param name="app">Application object.</param>
        /// <param name="env">Hosting environment object.</param>
        public void Configure(IApplicationBuilder app, IWebHostEnvironment env)
        {
            // Null when the key is absent; passed through to the pipeline unchanged.
            var angularCliUrl = this.configuration.GetValue<string>("Spa:AngularCliUrl");
            app.UseSwagger();
            app.UseWebHostApplication(env, angularCliUrl);
        }
    }
}
