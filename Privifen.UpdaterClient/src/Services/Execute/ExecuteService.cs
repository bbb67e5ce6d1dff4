using Privifen.DeviceUpdater.Models.ClientUpdate;
using Privifen.DeviceUpdater.Models.ClientStatus;
using Privifen.UpdaterClient.Services.Announcement;
using Privifen.UpdaterClient.Services.LocalSystem.SystemProgramsServices;
using Privifen.UpdaterClient.Worker.Logging;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.IO.Abstractions;

namespace Privifen.UpdaterClient.Services.Execute
{
    /// <summary>
    /// Implements <see cref="IExecuteService"/>
    /// </summary>
    public class ExecuteService : IExecuteService
    {
        /// <summary>
        /// Core service logger instance.
        /// </summary>
        private readonly ILogger<ExecuteService> logger;

        /// <summary>
        /// Instance of the <see cref="IAnnouncementService"/>
        /// </summary>
        private readonly IAnnouncementService announcementService;

        /// <summary>
        /// The file system instance for the service to use.
        /// </summary>
        private readonly IFileSystem fileSystem;

        /// <summary>
        /// Instance of the <see cref="ISystemProgramsService"/> to be injected in to the constructor
        /// </summary>
        private readonly ISystemProgramsService systemProgramsService;

        /// <summary>
        /// The directory where the packages will be downloaded.
        /// </summary>
        private readonly string packagesDirectory;

        /// <summary>
        /// Path to msiexec.exe
        /// </summary>
        private readonly string pathToMsiExec;

        /// <summary>
        /// Initializes a new instance of <see cref="ExecuteService"/>.
        /// </summary>
        /// <param name="logger">Logger</param>
        /// <param name="announcementService">Instance of the <see cref="IAnnouncementService"/></param>
        /// <param name="fileSystem">Instance of <see cref="IFileSystem"/></param>
        /// <param name="systemProgramsService">Instance of the <see cref="ISystemProgramsService"/> to be passed to the constructor</param>
        /// <param name="packagesDirectory">Directory where the packages will be downloaded.</param>
        /// <param name="pathToMsiExec">Path to msiexec.exe</param>
        public ExecuteService(
            ILogger<ExecuteService> logger,
            IAnnouncementService announcementService,
            IFileSystem fileSystem,
            ISystemProgramsService systemProgramsService,
            string packagesDirectory,
            string pathToMsiExec)
        {
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            this.announcementService = announcementService ?? throw new ArgumentNullException(nameof(announcementService));
            this.fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
            this.systemProgramsService = systemProgramsService ?? throw new ArgumentNullException(nameof(systemProgramsService));
            this.packagesDirectory = packagesDirectory ?? throw new ArgumentNullException(nameof(packagesDirectory));
            this.pathToMsiExec = pathToMsiExec ?? throw new ArgumentNullException(nameof(pathToMsiExec));
        }

        /// <summary>
        /// Executes a deployment package.
        /// </summary>
        /// <param name="package">The package to be executed.</param>
        /// <param name="deploymentStatus">The current deployment status being reported to the server.</param>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/> to be used.</param>
        /// <param name="deploymentLogger"><see cref="IDeploymentLogger"/> to be used to log.</param>
        /// <returns>The execution/exit code returned from invoking the executable.</returns>
        public async Task<int> ExecutePackageAsync(
            DeploymentPackageInfo package, 
            DeploymentStatusInfo deploymentStatus, 
            CancellationToken cancellationToken,
            IDeploymentLogger deploymentLogger)
        {
            var exitCode = -1;

            try
            {
                deploymentLogger?.LogInformation($"Executing package with ProductId [{package.InstallerInfo.ProductId}] PackageId [{package.PackageId}]");
                logger.LogInformation("Executing package with ProductId [{ProductId}] PackageId [{PackageId}]", package.InstallerInfo.ProductId, package.PackageId);

                exitCode = await ExecutePackageAsync(package, cancellationToken, deploymentLogger);

                if (exitCode == 0)
                {
                    deploymentLogger?.LogInformation($"Package with ProductId [{package.InstallerInfo.ProductId}] execution was successful.");
                    logger.LogInformation("Package with ProductId [{ProductId}] execution was successful.", package.InstallerInfo.ProductId);
                }
                else
                {
                    deploymentLogger?.LogWarning($"Package returned exit code {exitCode}");
                    logger.LogWarning("Package returned exit code {ExitCode}", exitCode);
                }
            }
            catch (OperationCanceledException ex) when (cancellationToken.IsCancellationRequested)
            {
                deploymentLogger?.LogInformation(ex, "Cancellation was requested while executing package");
                logger.LogInformation(ex, "Cancellation was requested while executing package");
                throw;
            }
            catch (Exception ex)
            {
                deploymentLogger?.LogError(ex, "An error occurred attempting to execute package");
                logger.LogError(ex, "An error occurred attempting to execute package");
            }

            return exitCode;
        }

        /// <summary>
        /// Executes a deployment package
        /// </summary>
        /// <param name="package">The package to be executed</param>
        /// <param name="cancellationToken">The cancellation token to observe</param>
        /// <param name="deploymentLogger">The deployment logger to use to log</param>
        /// <returns>The execution/exit code returned from invoking the executable.</returns>
        /// <exception cref="FileNotFoundException">The package or msiexec.exe was not found.</exception>
        public async Task<int> ExecutePackageAsync(
            DeploymentPackageInfo package,  
            CancellationToken cancellationToken,
            IDeploymentLogger deploymentLogger)
        {
            deploymentLogger?.LogDebug(JsonConvert.SerializeObject(package, Formatting.Indented));

            var fileExtension = GetFileExtensionFromPackageInfo(package);
            var executablePath = Path.Combine(packagesDirectory, package.PackageId + fileExtension);

            if (!fileSystem.File.Exists(executablePath))
            {
                throw new FileNotFoundException($"Package could not be found at path '{executablePath}'.");
            }

            var executableCommand = "";
            var executableArguments = "";
            if(package.InstallerInfo.ProductId == Constants.Announcements.ObdeniaAnnouncementProductId)
            {
                return (await announcementService.TryInstallLocalAnnouncementPackageAsync(package.InstallerInfo, executablePath, cancellationToken, deploymentLogger)).Item2;
            }
            else if (package.PackageType == PackageType.WINDOWS_MSI)
            {
                if (!fileSystem.File.Exists(pathToMsiExec))
                {
                    throw new FileNotFoundException($"MsiExec could not be found at path '{pathToMsiExec}'.");
                }

                executableCommand = pathToMsiExec;

                if (systemProgramsService.IsProgramInstalled(package.InstallerInfo.ProductId, deploymentLogger))
                {
                    executableArguments = package.InstallerInfo.UpgradeArguments;
                }
                else
                {
                    executableArguments = package.InstallerInfo.InstallArguments;
                }

                executableArguments = executableArguments.Replace(Constants.InstallerArgsFilenamePlaceholder, Path.GetFileName(executablePath));
            }
            else
            {
                executableCommand = executablePath;
                executableArguments = package.InstallerInfo.InstallArguments;
            }

            deploymentLogger?.LogInformation($"Running [{executableCommand}] with args [{executableArguments}]");

            var isUpdaterClient =
                package.InstallerInfo.ProductId.Equals(Constants.WindowsInstallerProductIdFriendlyName, StringComparison.InvariantCultureIgnoreCase)
                    ||
                package.InstallerInfo.ProductId.Equals(Constants.WindowsInstallerProductIdGuid, StringComparison.InvariantCultureIgnoreCase)
                    ||
                package.InstallerInfo.ProductId.Equals(Constants.DebianPackageId, StringComparison.InvariantCultureIgnoreCase);

            var shouldKillIfTimeoutExpires = !isUpdaterClient;

            return await systemProgramsService.RunProgramAsync(
                executableCommand,
                executableArguments,
                shouldKillIfTimeoutExpires,
                isUpdaterClient,
                cancellationToken,
                deploymentLogger);
        }

        private string GetFileExtensionFromPackageInfo(DeploymentPackageInfo deploymentPackageInfo)
        {
            if (deploymentPackageInfo.InstallerInfo.ProductId == Constants.Announcements.ObdeniaAnnouncementProductId)
            {
                return ".dakannouncements";
            }

            return deploymentPackageInfo.PackageType switch
            {
                PackageType.WINDOWS_EXE => ".exe",
                PackageType.WINDOWS_MSI => ".msi",
                PackageType.LINUX_DEB => ".deb",
                _ => ""
            };
        }
    }
}
