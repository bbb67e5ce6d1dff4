/*
 * Runs the download stage of a deployment. It first runs the base class's OS requirement check and
 * already-up-to-date check, then gathers the packages that still need downloading and checks that
 * there is enough disk space for their combined size. It then downloads those packages one at a
 * time. Each private step fetches the deployment info and deployment status again from the
 * deployment data service, changes that status object in place through DeploymentStatusHelper, and
 * saves it with SetDeploymentStatusAsync. A failed disk check ends the stage with an exception,
 * while a failed single download only marks that package and moves on to the next.
 */
using Privifen.DeviceUpdater.Models.ClientStatus;
using Privifen.DeviceUpdater.Models.DeviceDeploymentStatus;
using Privifen.UpdaterClient.Helpers;
using Privifen.UpdaterClient.Services.Announcement;
using Privifen.UpdaterClient.Services.DeploymentData;
using Privifen.UpdaterClient.Services.Download;
using Privifen.UpdaterClient.Services.LocalSystem.OSInfoServices;
using Privifen.UpdaterClient.Services.LocalSystem.SystemProgramsServices;
using Privifen.UpdaterClient.Services.Package;
using Privifen.UpdaterClient.Worker.Logging;

namespace Privifen.UpdaterClient.Worker.Executors;

/// <inheritdoc />
public class DownloadExecutor : BaseExecutor, IExecutor
{
    /// <summary>
    /// The logger and data service are also passed to the base constructor; this class keeps its
    /// own references for use in its private steps.
    /// </summary>
    private readonly IDeploymentLogger deploymentLogger;
    private readonly IDeploymentDataService deploymentDataService;
    private readonly IDownloadService downloadService;
    private readonly IPackageService packageService;

    /// <summary>
    /// Initializes a new instance of the <see cref="DownloadExecutor"/> class.
    /// </summary>
    public DownloadExecutor(
        IDeploymentLogger deploymentLogger,
        IDeploymentDataService deploymentDataService,
        IOSInfoService oSInfoService,
        ISystemProgramsService systemProgramsService,
        IDownloadService downloadService,
        IAnnouncementService announcementService,
        IPackageService packageService)
        : base(deploymentLogger, deploymentDataService, oSInfoService, announcementService, systemProgramsService)
    {
        this.deploymentLogger = deploymentLogger ?? throw new ArgumentNullException(nameof(deploymentLogger));
        this.deploymentDataService = deploymentDataService ?? throw new ArgumentNullException(nameof(deploymentDataService));
        this.downloadService = downloadService ?? throw new ArgumentNullException(nameof(downloadService));
        this.packageService = packageService ?? throw new ArgumentNullException(nameof(packageService));
    }

    /// <inheritdoc />
    public async Task ExecuteAsync(CancellationToken cancellationToken)
    {
        // A false result ends the stage quietly, with no download and no exception.
        if (!await ExecuteOSRequirementCheckAsync(cancellationToken))
        {
            return;
        }

        // Unlike the OS check, this call is not branched on, so the stage continues afterwards
        // unless it throws.
        await ExecuteAlreadyUpToDateCheckAsync(cancellationToken);

        // The list is built once and passed to both the disk check and the download loop, so both
        // act on the same set of packages.
        var packagesToDownload = await GetPackagesNotDownloadedAsync(cancellationToken);

        await ExecuteMinimumDiskSpaceCheckAsync(packagesToDownload, cancellationToken);

        await ExecutePackageDownloadAsync(packagesToDownload, cancellationToken);
    }

    private async Task<List<PackageDeploymentInfo>> GetPackagesNotDownloadedAsync(CancellationToken cancellationToken)
    {
        var deploymentStatusInfo = await deploymentDataService.GetDeploymentStatusAsync(cancellationToken);
        var deploymentInfo = await deploymentDataService.GetDeploymentInfoAsync(cancellationToken);

        var packagesToDownload = new List<PackageDeploymentInfo>();
        foreach (var package in deploymentStatusInfo.Packages)
        {
            // Only packages whose download is NotStarted or InProgress are considered, so an
            // InProgress package from an interrupted run is picked up again. Packages in any other
            // state are left out.
            if (package.DownloadStatus.DeviceDeploymentStatus is DeviceDeploymentStatus.NotStarted or DeviceDeploymentStatus.InProgress)
            {
                // This throws if the local deployment info is null, has no package list, or lacks
                // this id, so the status list and the local info must agree on package ids.
                var localPackageInfo =
                    deploymentInfo?.Packages?.FirstOrDefault(p => p.PackageId == package.PackageId) ??
                    throw new Exception($"Unexpected package detected in {nameof(deploymentStatusInfo)} [{package.PackageId}] - id not found in local {nameof(deploymentInfo)}.");

                // A package already on disk is marked Complete in the status object instead of
                // being added to the download list.
                if (!packageService.PackageExists(localPackageInfo))
                {
                    packagesToDownload.Add(package);
                }
                else
                {
                    deploymentLogger.LogInformation($"Package [{package.PackageName}] already exists on disk. Skipping download.");
                    DeploymentStatusHelper.UpdatePackageDownloadStatus(
                        deploymentLogger,
                        deploymentStatusInfo,
                        package.PackageId,
                        package.PackageName,
                        DeviceDeploymentStatus.Complete,
                        $"Package [{package.PackageName}] already exists on disk. Skipping download.");
                }
            }
        }

        return packagesToDownload;
    }

    private async Task ExecuteMinimumDiskSpaceCheckAsync(
        List<PackageDeploymentInfo> packagesToDownload,
        CancellationToken cancellationToken)
    {
        var deploymentInfo = await deploymentDataService.GetDeploymentInfoAsync(cancellationToken);
        var deploymentStatusInfo = await deploymentDataService.GetDeploymentStatusAsync(cancellationToken);

        // The sizes come from the local package info and are summed as they are stored. For
        // example, sizes 200 and 300 give 500. An empty list gives 0, and that 0 is still passed
        // to VerifyMinimumDiskSpace.
        long totalPackageSizeKb = 0;
        foreach (var package in packagesToDownload)
        {
            var localPackageInfo =
                deploymentInfo?.Packages?.FirstOrDefault(p => p.PackageId == package.PackageId) ??
                throw new Exception($"Unexpected package detected in {nameof(deploymentStatusInfo)} [{package.PackageId}] - id not found in local {nameof(deploymentInfo)}.");

            totalPackageSizeKb = totalPackageSizeKb + localPackageInfo.Size;
        }

        if (!downloadService.VerifyMinimumDiskSpace(totalPackageSizeKb))
        {
            // Every pending package gets download Failed and execute Skipped, and the status is
            // saved after each package.
            foreach (var package in packagesToDownload)
            {
                DeploymentStatusHelper.UpdatePackageDownloadStatus(
                    deploymentLogger,
                    deploymentStatusInfo,
                    package.PackageId,
                    package.PackageName,
                    DeviceDeploymentStatus.Failed,
                    $"Minimum disk space check failed. Deployment requires [{totalPackageSizeKb}] free space.");

                DeploymentStatusHelper.UpdatePackageExecuteStatus(
                    deploymentLogger,
                    deploymentStatusInfo,
                    package.PackageId,
                    package.PackageName,
                    DeviceDeploymentStatus.Skipped,
                    string.Empty);
                await deploymentDataService.SetDeploymentStatusAsync(deploymentStatusInfo, cancellationToken);
            }

            // The exception is thrown after the statuses are saved, so ExecuteAsync stops before
            // any download starts.
            throw new Exception($"Minimum disk space check failed. Deployment requires [{totalPackageSizeKb}] free space.");
        }
    }

    private async Task ExecutePackageDownloadAsync(
        IReadOnlyCollection<PackageDeploymentInfo> packagesToDownload,
        CancellationToken cancellationToken)
    {
        var deploymentInfo = await deploymentDataService.GetDeploymentInfoAsync(cancellationToken);
        var deploymentStatusInfo = await deploymentDataService.GetDeploymentStatusAsync(cancellationToken);
        deploymentLogger.LogInformation($"Deployment download time met. [{packagesToDownload.Count}] package(s) still need to be downloaded.");

        // MaxAllowedDownloadTime becomes one timer in milliseconds that covers the whole loop, not
        // each package separately.
        using var timedCancellationToken = new CancellationTokenSource((int)deploymentInfo.MaxAllowedDownloadTime.ToTimeSpan().TotalMilliseconds);
        // The linked token is cancelled when either the caller cancels or the timer runs out. Only
        // the download call uses it; the status saves use the caller's token.
        using var linkedCancellationToken = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, timedCancellationToken.Token);
        foreach (var package in packagesToDownload)
        {
            try
            {
                // InProgress is saved before the download starts, so a run that is cut short
                // leaves the package eligible for the next attempt.
                DeploymentStatusHelper.UpdatePackageDownloadStatus(deploymentLogger, deploymentStatusInfo, package.PackageId, package.PackageName, DeviceDeploymentStatus.InProgress, string.Empty);
                await deploymentDataService.SetDeploymentStatusAsync(deploymentStatusInfo, cancellationToken);

                // Get the client's package data by package id.
                var deploymentPackage =
                    deploymentInfo.Packages.FirstOrDefault(p => p.PackageId == package.PackageId) ??
                    throw new Exception($"Unexpected package detected in {nameof(deploymentStatusInfo)} [{package.PackageId}] - id not found in local {nameof(deploymentInfo)}.");

                // A false result is turned into an exception so that it takes the same failure
                // path in the catch block as a thrown error.
                if (!await downloadService.DownloadPackageAsync(deploymentPackage, linkedCancellationToken.Token))
                {
                    throw new Exception($"Package [{package.PackageName}] failed download verification.");
                }

                DeploymentStatusHelper.UpdatePackageDownloadStatus(deploymentLogger, deploymentStatusInfo, package.PackageId, package.PackageName, DeviceDeploymentStatus.Complete, string.Empty);
                await deploymentDataService.SetDeploymentStatusAsync(deploymentStatusInfo, cancellationToken);
            }
            catch (Exception)
            {
                // Any exception is caught here, including cancellation from the timer. The package
                // is marked download Failed and execute Skipped, and the loop goes on to the next
                // package. Once the linked token is cancelled it stays cancelled, so the remaining
                // packages receive an already-cancelled token.
                DeploymentStatusHelper.UpdatePackageDownloadStatus(
                    deploymentLogger,
                    deploymentStatusInfo,
                    package.PackageId,
                    package.PackageName,
                    DeviceDeploymentStatus.Failed, "Package download error");
                DeploymentStatusHelper.UpdatePackageExecuteStatus(
                    deploymentLogger,
                    deploymentStatusInfo,
                    package.PackageId,
                    package.PackageName,
                    DeviceDeploymentStatus.Skipped,
                    string.Empty);
                await deploymentDataService.SetDeploymentStatusAsync(deploymentStatusInfo, cancellationToken);
            }
        }

        // This message is logged whether or not every package downloaded successfully.
        deploymentLogger.LogInformation("Deployment download stage complete.");
    }
}
