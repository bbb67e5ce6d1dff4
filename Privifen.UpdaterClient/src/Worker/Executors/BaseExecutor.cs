/*
 * Provides two shared pre-deployment checks that read and rewrite the stored deployment status
 * through the deployment data service. The OS requirement check either passes straight through or
 * marks every package, plus any license, as failed for download and cancelled for execution, then
 * saves the status. The already-up-to-date check gathers installed programs from the OS and from
 * the announcement service, compares them with the deployment's packages, and marks the pending
 * stages of matching, same-version packages as AlreadyComplete. Both methods change one status
 * object fetched from the data service and write it back with a single SetDeploymentStatusAsync
 * call at the end.
 */
using Privifen.DeviceUpdater.Models.ClientStatus;
using Privifen.DeviceUpdater.Models.ClientUpdate;
using Privifen.DeviceUpdater.Models.DeviceDeploymentStatus;
using Privifen.UpdaterClient.Helpers;
using Privifen.UpdaterClient.Services.Announcement;
using Privifen.UpdaterClient.Services.DeploymentData;
using Privifen.UpdaterClient.Services.LocalSystem.OSInfoServices;
using Privifen.UpdaterClient.Services.LocalSystem.SystemProgramsServices;
using Privifen.UpdaterClient.Worker.Logging;
using Microsoft.Extensions.Logging;

namespace Privifen.UpdaterClient.Worker.Executors
{
    /// <summary>
    /// Abstract, so it is used only through derived executors; its dependencies are private, so
    /// derived classes reach them only through these two methods.
    /// </summary>
    public abstract class BaseExecutor
    {
        /// <summary>
        /// Passed into every DeploymentStatusHelper call made here as well as used for this class's
        /// own messages.
        /// </summary>
        private readonly IDeploymentLogger deploymentLogger;
        private readonly IDeploymentDataService deploymentDataService;
        private readonly IOSInfoService oSInfoService;
        private readonly IAnnouncementService announcementService;
        private readonly ISystemProgramsService systemProgramsService;

        public BaseExecutor(
            IDeploymentLogger deploymentLogger,
            IDeploymentDataService deploymentDataService,
            IOSInfoService oSInfoService,
            IAnnouncementService announcementService,
            ISystemProgramsService systemProgramsService)
        {
            // Every dependency is required; a null argument throws ArgumentNullException at
            // construction rather than failing partway through a check.
            this.deploymentLogger = deploymentLogger ?? throw new ArgumentNullException(nameof(deploymentLogger));
            this.deploymentDataService = deploymentDataService ?? throw new ArgumentNullException(nameof(deploymentDataService));
            this.oSInfoService = oSInfoService ?? throw new ArgumentNullException(nameof(oSInfoService));
            this.announcementService = announcementService ?? throw new ArgumentNullException(nameof(announcementService));
            this.systemProgramsService = systemProgramsService ?? throw new ArgumentNullException(nameof(systemProgramsService));
        }

        /// <summary>
        /// Returns true without touching any status when the OS check passes; otherwise records the
        /// failure against every package and the license, saves the status and returns false.
        /// </summary>
        public async Task<bool> ExecuteOSRequirementCheckAsync(CancellationToken cancellationToken)
        {
            if (await oSInfoService.VerifyOSRequirementsAsync(cancellationToken))
                return true;

            // Logged before any status is read, so the failure is recorded even if fetching or
            // saving the status throws.
            this.deploymentLogger.LogError("Failed operating system pre-checks for deployment!");

            var deploymentStatus =
                await this.deploymentDataService.GetDeploymentStatusAsync(cancellationToken);

            // ToList copies the packages so ForEach can be used; each package gets its download
            // stage set to Failed with a reason and its execute stage set to Cancelled with an
            // empty message.
            deploymentStatus.Packages
                .ToList()
                .ForEach(p =>
                {
                    DeploymentStatusHelper.UpdatePackageDownloadStatus(
                        this.deploymentLogger,
                        deploymentStatus,
                        p.PackageId,
                        p.PackageName,
                        DeviceDeploymentStatus.Failed,
                        $"Operating system pre-checks failed. Download cancelled.");
                    DeploymentStatusHelper.UpdatePackageExecuteStatus(
                        this.deploymentLogger,
                        deploymentStatus,
                        p.PackageId,
                        p.PackageName,
                        DeviceDeploymentStatus.Cancelled,
                        string.Empty);
                });

            var deploymentInfo = await this.deploymentDataService.GetDeploymentInfoAsync(cancellationToken);

            // A license is tracked in the same status object as a package, keyed by its LicenseId
            // and named "License", so it gets the same Failed and Cancelled pair; with no license
            // this step is skipped.
            if (deploymentInfo.License != null)
            {
                DeploymentStatusHelper.UpdatePackageDownloadStatus(
                    this.deploymentLogger,
                    deploymentStatus,
                    deploymentInfo.License.LicenseId,
                    "License",
                    DeviceDeploymentStatus.Failed,
                    $"Operating system pre-checks failed. Download cancelled.");
                DeploymentStatusHelper.UpdatePackageExecuteStatus(
                    this.deploymentLogger,
                    deploymentStatus,
                    deploymentInfo.License.LicenseId,
                    "License",
                    DeviceDeploymentStatus.Cancelled,
                    string.Empty);
            }

            // Persists every change made above in one write before the failure is reported to the
            // caller.
            await this.deploymentDataService.SetDeploymentStatusAsync(deploymentStatus, cancellationToken);

            return false;
        }

        /// <summary>
        /// Marks packages the device already has at the required version; it changes only stages
        /// that are still Pending and leaves every other status as it was.
        /// </summary>
        public async Task ExecuteAlreadyUpToDateCheckAsync(CancellationToken cancellationToken)
        {
            // Prepopulate list of installed programs via OS specific means
            var programInfos = this.systemProgramsService.GetInstalledProgramInfos(this.deploymentLogger);
            // Copied into a new list so the announcement program can be appended without altering
            // the collection the service returned.
            var installedPrograms = new List<InstalledProductInfo>(programInfos);

            var osInfo = await this.oSInfoService.GetOsInfoAsync(cancellationToken);

            // The flag tells the announcement service whether the OS platform is Windows; when it
            // reports no success the list stays as the OS reported it.
            var (success, installerProgram) = await this.announcementService.TryGetAnnouncementInstalledProgramInfoAsync(
                osInfo.Platform == Constants.Platform.Windows,
                cancellationToken,
                this.deploymentLogger);
            if (success)
                installedPrograms.Add(installerProgram);

            // Determine if any packages are already installed and in sync with eStation's intentions
            var deploymentInfo = await this.deploymentDataService.GetDeploymentInfoAsync(cancellationToken);
            var deploymentStatusInfo = await this.deploymentDataService.GetDeploymentStatusAsync(cancellationToken);

            // Null deployment info or a null package list yields an empty array, so the loop does
            // nothing and the unchanged status is still saved.
            var packages = deploymentInfo?.Packages?.ToArray() ?? Array.Empty<DeploymentPackageInfo>();
            for (int i = 0; i < packages.Length; i++)
            {
                var deploymentPackageInfo = packages[i];

                // Status entries are matched by PackageId; a package with no entry cannot be
                // updated, so it is logged as an error and skipped.
                var deploymentPackageStatus = deploymentStatusInfo?.Packages?.FirstOrDefault(p => p.PackageId == deploymentPackageInfo.PackageId);
                if (deploymentPackageStatus == null)
                {
                    this.deploymentLogger.LogError($"Failed to find status info for package with id [{deploymentPackageInfo.PackageId}]");
                    continue;
                }

                // The check runs if either stage is still Pending.
                if (deploymentPackageStatus.DownloadStatus.DeviceDeploymentStatus == DeviceDeploymentStatus.Pending ||
                    deploymentPackageStatus.ExecuteStatus.DeviceDeploymentStatus == DeviceDeploymentStatus.Pending)
                {
                    // A program matches when either its ProductName or its ProductId equals the
                    // installer's ProductId; the first match in list order wins, so OS-reported
                    // programs come before the announcement program added last.
                    var matchingInstalledProgram = installedPrograms.FirstOrDefault(ip => ip.ProductName == deploymentPackageInfo.InstallerInfo.ProductId
                        || ip.ProductId == deploymentPackageInfo.InstallerInfo.ProductId);
                    if (matchingInstalledProgram != null)
                    {
                        // Versions must compare equal; any difference leaves both statuses
                        // untouched and is only logged.
                        if (matchingInstalledProgram.Version == deploymentPackageInfo.Version)
                        {
                            this.deploymentLogger.LogDebug($"Package with ProductId [{deploymentPackageInfo.InstallerInfo.ProductId}] is already up to date [{matchingInstalledProgram.Version}].");
                            // Each stage is changed on its own: for example, Download Failed with
                            // Execute Pending sets only Execute to AlreadyComplete.
                            if (deploymentPackageStatus.DownloadStatus.DeviceDeploymentStatus == DeviceDeploymentStatus.Pending)
                            {
                                DeploymentStatusHelper.UpdatePackageDownloadStatus(
                                deploymentLogger,
                                deploymentStatusInfo,
                                deploymentPackageInfo.PackageId,
                                deploymentPackageInfo.InstallerInfo.ProductId,
                                DeviceDeploymentStatus.AlreadyComplete,
                                string.Empty);
                            }

                            if (deploymentPackageStatus.ExecuteStatus.DeviceDeploymentStatus == DeviceDeploymentStatus.Pending)
                            {
                                DeploymentStatusHelper.UpdatePackageExecuteStatus(
                                   deploymentLogger,
                                   deploymentStatusInfo,
                                   deploymentPackageInfo.PackageId,
                                   deploymentPackageInfo.InstallerInfo.ProductId,
                                   DeviceDeploymentStatus.AlreadyComplete,
                                   string.Empty);
                            }
                        }
                        else
                        {
                            this.deploymentLogger.LogDebug($"Package with ProductId [{deploymentPackageInfo.InstallerInfo.ProductId}] is NOT already up to date [{matchingInstalledProgram.Version}].");
                        }
                    }
                    else
                    {
                        this.deploymentLogger.LogDebug($"Package with ProductId [{deploymentPackageInfo.InstallerInfo.ProductId}] is NOT currently installed.");
                    }
                }
                else
                {
                    // Neither stage is Pending, so both statuses are left as they are and only
                    // their current values are logged.
                    this.deploymentLogger.LogDebug($"Bypassing 'already up to date' check for package with ProductId [{deploymentPackageInfo.InstallerInfo.ProductId}] due to the current DeploymentPackageStatus values for Download [{deploymentPackageStatus.DownloadStatus.DeviceDeploymentStatus}] and Execute [{deploymentPackageStatus.ExecuteStatus.DeviceDeploymentStatus}]");
                }
            }

            // Commit any updates to the deployment status that were generated by the check
            await this.deploymentDataService.SetDeploymentStatusAsync(deploymentStatusInfo, cancellationToken);
        }
    }
}
