/*
 * Drives one stored deployment through its stages on a fixed interval. Each pass reads the
 * deployment info kept by deploymentDataService. If there is one, the pass seeds a status entry
 * for every package, runs the download executor and then the execute executor when
 * DeploymentStatusHelper says each is due, and runs the cleanup executor once the status is
 * complete. The executors are given deploymentDataService, so the stored status is re-read after
 * every stage instead of reusing a local copy. After completion the worker polls for up to five
 * minutes until the stored deployment info becomes null, and then clears the status and the
 * deployment log.
 */
using Privifen.DeviceUpdater.Models.ClientStatus;
using Privifen.UpdaterClient.Helpers;
using Privifen.UpdaterClient.Options;
using Privifen.UpdaterClient.Services.Announcement;
using Privifen.UpdaterClient.Services.Config;
using Privifen.UpdaterClient.Services.DeploymentData;
using Privifen.UpdaterClient.Services.Download;
using Privifen.UpdaterClient.Services.Execute;
using Privifen.UpdaterClient.Services.LocalSystem.OSInfoServices;
using Privifen.UpdaterClient.Services.LocalSystem.SystemProgramsServices;
using Privifen.UpdaterClient.Services.Package;
using Privifen.UpdaterClient.Worker.Executors;
using Privifen.UpdaterClient.Worker.Logging;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.IO.Abstractions;

namespace Privifen.UpdaterClient.Worker;

public class DeploymentWorker(ILogger<DeploymentWorker> logger
    , IDeploymentDataService deploymentDataService
    , IConfigService configService
    , IOSInfoService oSInfoService
    , ISystemProgramsService systemProgramsService
    , IFileSystem fileSystem
    , IDownloadService downloadService
    , IPackageService packageService
    , IExecuteService executeService
    , IAnnouncementService announcementService
    , IOptions<ServiceSettings> serviceSettings) : IWorker
{
    private readonly ILogger<DeploymentWorker> logger = logger ?? throw new ArgumentNullException(nameof(logger));
    private readonly IDeploymentDataService deploymentDataService = deploymentDataService ?? throw new ArgumentNullException(nameof(deploymentDataService));
    private readonly IConfigService configService = configService ?? throw new ArgumentNullException(nameof(configService));
    private readonly IOSInfoService oSInfoService = oSInfoService ?? throw new ArgumentNullException(nameof(oSInfoService));
    private readonly ISystemProgramsService systemProgramsService = systemProgramsService ?? throw new ArgumentNullException(nameof(systemProgramsService));
    private readonly IDownloadService downloadService = downloadService ?? throw new ArgumentNullException(nameof(downloadService));
    private readonly IPackageService packageService = packageService ?? throw new ArgumentNullException(nameof(packageService));
    private readonly IExecuteService executeService = executeService ?? throw new ArgumentNullException(nameof(executeService));
    private readonly IAnnouncementService announcmentService = announcementService ?? throw new ArgumentNullException(nameof(announcementService));
    private readonly IFileSystem fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
    /// <summary>
    /// The interval comes from options; construction throws when the options wrapper or its Value
    /// is null.
    /// </summary>
    private readonly TimeSpan workerInterval = serviceSettings?.Value?.DeploymentWorkerInterval ?? throw new ArgumentNullException(nameof(serviceSettings));

    /// <summary>
    /// This is the upper bound on waiting for the final status post, not configurable; it feeds the
    /// CancelAfter call below.
    /// </summary>
    private readonly TimeSpan deploymentCleanupTimeout = TimeSpan.FromMinutes(5);

    /// <summary>
    /// This is replaced on every pass that finds a deployment. InitializeStatusAsync and
    /// RunPostDeploymentCleanupAsync both use it, so they must only run after the assignment in the
    /// loop.
    /// </summary>
    private IDeploymentLogger deploymentLogger;

    public async Task ExecuteAsync(CancellationToken cancellationToken)
    {
        while (!cancellationToken.IsCancellationRequested)
        {
            try
            {
                //Check for a device deployment and if it exist then do steps to determine the status and messaging across.
                var deploymentInfo = await deploymentDataService.GetDeploymentInfoAsync(cancellationToken);
                // With no stored deployment info the pass does nothing but wait workerInterval.
                if (deploymentInfo != null)
                {
                    var deviceDeploymentId = deploymentInfo.DeviceDeploymentId;

                    logger.LogDebug("Device Deployment with ID [{DeviceDeploymentId}] detected.", deviceDeploymentId);
                    deploymentLogger = new DeploymentLogger(logger, deploymentDataService);

                    var deploymentStatusInfo = await deploymentDataService.GetDeploymentStatusAsync(cancellationToken);

                    // InitializeStatusAsync must run before the download check so that every
                    // package has download and execute entries. It saves a new status object when
                    // none was stored, so the status is read again immediately afterwards.
                    await InitializeStatusAsync(deploymentInfo, deploymentStatusInfo, cancellationToken);
                    deploymentStatusInfo = await deploymentDataService.GetDeploymentStatusAsync(cancellationToken);

                    // Whether download work is due is decided by the helper from the stored status
                    // and the deployment's DownloadAtUtc. When it is not due, the pass falls
                    // through to the execute check.
                    if (DeploymentStatusHelper.DownloadWorkNeeded(deploymentStatusInfo, deploymentInfo.DownloadAtUtc.ToDateTime()))
                    {
                        deploymentLogger.LogInformation($"Detected device deployment with id [{deviceDeploymentId}] needing download work. DownloadAtUtc [{deploymentInfo.DownloadAtUtc.ToDateTime()}] UtcNow [{DateTime.UtcNow}]");

                        var downloadExecutor = new DownloadExecutor(deploymentLogger, deploymentDataService, oSInfoService, systemProgramsService, downloadService, announcmentService, packageService);

                        await downloadExecutor.ExecuteAsync(cancellationToken);
                    }
                    else
                    {
                        logger.LogDebug("Device deployment with id [{DeviceDeploymentId}] doesn't need download work. DownloadAtUtc [{DownloadAtUtc}] UtcNow [{UtcNow}]",
                                deviceDeploymentId,
                                deploymentInfo.DownloadAtUtc.ToDateTime(),
                                DateTime.UtcNow);
                    }

                    // The status is re-read because the download executor may have changed it
                    // through deploymentDataService.
                    deploymentStatusInfo = await deploymentDataService.GetDeploymentStatusAsync(cancellationToken);

                    if (DeploymentStatusHelper.ExecuteWorkNeeded(deploymentStatusInfo, deploymentInfo.ExecuteAtUtc.ToDateTime()))
                    {
                        deploymentLogger.LogInformation($"Detected device deployment with id [{deviceDeploymentId}] needing execute work. ExecuteAtUtc [{deploymentInfo.ExecuteAtUtc.ToDateTime()}] UtcNow [{DateTime.UtcNow}]");

                        var executeExecutor = new ExecuteExecutor(deploymentLogger, deploymentDataService, executeService, oSInfoService, systemProgramsService, announcmentService);

                        await executeExecutor.ExecuteAsync(cancellationToken);
                    }
                    else
                    {
                        logger.LogDebug("Device deployment with id [{DeviceDeploymentId}] doesn't need execute work. ExecuteAtUtc [{ExecuteAtUtc}] UtcNow [{UtcNow}]",
                                deviceDeploymentId,
                                deploymentInfo.ExecuteAtUtc.ToDateTime(),
                                DateTime.UtcNow);
                    }

                    // The status is read again after the execute stage so that completion reflects
                    // whatever that stage stored.
                    deploymentStatusInfo = await deploymentDataService.GetDeploymentStatusAsync(cancellationToken);

                    if (DeploymentStatusHelper.DeploymentComplete(deploymentStatusInfo))
                    {
                        var cleanupExecutor = new CleanupExecutor(deploymentLogger, deploymentDataService, packageService);

                        await cleanupExecutor.ExecuteAsync(cancellationToken);

                        // Allow for this worker to stick around long enough for DeploymentStatusReportingWorker to get the final status and log content!
                        // The DeploymentStatusReportingWorker is responsible for cleaning up the local deployment data when the deployment is complete for good reason,
                        // so we need to wait for that to happen before we can stop this worker.
                        logger.LogInformation("Waiting for final status post to server");

                        // The linked token is cancelled either by the worker's own token or by the
                        // five-minute timeout; the using declaration disposes the source when this
                        // block ends.
                        using var linkedCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
                        linkedCancellationTokenSource.CancelAfter(deploymentCleanupTimeout);
                        var deploymentCleanupCancellationToken = linkedCancellationTokenSource.Token;

                        var deploymentInfoCleared = false;

                        // The loop polls about once a second; the Task.Delay(1000) below takes no
                        // token, so it can finish up to a second after cancellation.
                        while (!deploymentCleanupCancellationToken.IsCancellationRequested)
                        {
                            try
                            {
                                deploymentInfo = await deploymentDataService.GetDeploymentInfoAsync(deploymentCleanupCancellationToken);
                                // A null deployment info is the signal that
                                // DeploymentStatusReportingWorker posted a complete status and
                                // cleared the stored info itself.
                                if (deploymentInfo == null)
                                {
                                    logger.LogInformation("Successfully posted final deployment status to server. Clearing local deployment status info.");

                                    await RunPostDeploymentCleanupAsync(deviceDeploymentId, deploymentCleanupCancellationToken);

                                    deploymentInfoCleared = true;

                                    break;
                                }
                            }
                            catch (OperationCanceledException)
                            {
                                // Both cancellation sources raise OperationCanceledException here.
                                // The outer token tells a shutdown apart from the five-minute
                                // timeout, and either way polling stops.
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    logger.LogInformation("Cancellation was requested by cancellation token");
                                    break;
                                }

                                logger.LogDebug("Cancellation was requested by timeout cancellation token");
                                break;
                            }
                            catch (Exception ex)
                            {
                                // Any other error is logged and polling continues until the info
                                // is cleared or a token is cancelled.
                                logger.LogError(ex, "Error verifying final deployment status post to server.");
                            }

                            await Task.Delay(1000);
                        }

                        // This makes sure that we handle both types of cancellation token cleanups
                        if (!cancellationToken.IsCancellationRequested && !deploymentInfoCleared)
                        {
                            // This is reached only on timeout without a shutdown. Cleanup still
                            // runs, but with the outer token, because the linked token is already
                            // cancelled. The stored deployment info is left as it is.
                            logger.LogWarning("Timed out waiting for final deployment status post to server and deployment info to be set to 'null'. Continuing worker process.");

                            await RunPostDeploymentCleanupAsync(deviceDeploymentId, cancellationToken);
                        }
                    }
                }
                else
                {
                    // This logs the interval the worker is about to wait.
                    logger.LogDebug("No deployment work needed. Sleeping [{WorkerInterval}]...", workerInterval);
                }
            }
            catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
            {
                logger.LogInformation("Cancellation was requested by stopping token");
                break;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"Unexpected error in {nameof(DeploymentWorker)}!");
            }

            // The delay takes no token, so a stop request during the sleep is only noticed once
            // the full interval has passed.
            await Task.Delay(workerInterval);
        }
    }

    /// <summary>
    /// A missing status is created with the deployment id and the client id from the config
    /// service, which gets or creates the config. Only packages lacking an entry get NotStarted
    /// download and execute entries. For example, with packages A and B and a stored entry for A,
    /// only B is added, and A keeps its progress. The status is saved even when nothing was added.
    /// </summary>
    private async Task InitializeStatusAsync(Privifen.DeviceUpdater.Models.ClientUpdate.DeploymentInfo deploymentInfo, DeploymentStatusInfo deploymentStatusInfo, CancellationToken cancellationToken)
    {
        var clientInfo = await configService.GetOrCreateConfigAsync(cancellationToken);

        deploymentStatusInfo ??= new()
        {
            DeviceDeploymentId = deploymentInfo.DeviceDeploymentId,
            DeviceId = clientInfo.ClientId.ToString()
        };

        // Initialize an empty status for all packages that we don't already have a status for
        foreach (var package in deploymentInfo.Packages)
        {
            if (deploymentStatusInfo.Packages.Any(p => p.PackageId == package.PackageId))
            {
                continue;
            }

            DeploymentStatusHelper.UpdatePackageDownloadStatus(deploymentLogger, deploymentStatusInfo, package.PackageId, package.InstallerInfo.ProductId, DeviceUpdater.Models.DeviceDeploymentStatus.DeviceDeploymentStatus.NotStarted); // We have to assume that the file hasn't been downloaded

            DeploymentStatusHelper.UpdatePackageExecuteStatus(deploymentLogger, deploymentStatusInfo, package.PackageId, package.InstallerInfo.ProductId, DeviceUpdater.Models.DeviceDeploymentStatus.DeviceDeploymentStatus.NotStarted); // We have to assume that the package hasn't been executed
        }

        // Save the status
        await deploymentDataService.SetDeploymentStatusAsync(deploymentStatusInfo, cancellationToken);
    }

    /// <summary>
    /// The deployment log and the stored status are cleared, and the stored deployment info is not
    /// touched. On the normal path that info is already null.
    /// </summary>
    private async Task RunPostDeploymentCleanupAsync(string deviceDeploymentId, CancellationToken cancellationToken)
    {
        deploymentLogger.ClearDeploymentLog();
        await deploymentDataService.SetDeploymentStatusAsync(null, cancellationToken);

        logger.LogInformation("Post-deployment local cleanup complete. Device Deployment with Id [{DeviceDeploymentId}] complete!", deviceDeploymentId);
    }
}
