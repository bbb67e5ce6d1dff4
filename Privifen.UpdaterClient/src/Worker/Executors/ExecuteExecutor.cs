using Privifen.DeviceUpdater.Models.DeviceDeploymentStatus;
using Privifen.UpdaterClient.Helpers;
using Privifen.UpdaterClient.Services.Announcement;
using Privifen.UpdaterClient.Services.DeploymentData;
using Privifen.UpdaterClient.Services.Execute;
using Privifen.UpdaterClient.Services.LocalSystem.OSInfoServices;
using Privifen.UpdaterClient.Services.LocalSystem.SystemProgramsServices;
using Privifen.UpdaterClient.Worker.Logging;

namespace Privifen.UpdaterClient.Worker.Executors;

/// <inheritdoc />
public class ExecuteExecutor : BaseExecutor, IExecutor
{
    private readonly IDeploymentLogger deploymentLogger;
    private readonly IDeploymentDataService deploymentDataService;
    private readonly IExecuteService executeService;

    /// <summary>
    /// Initializes a new instance of the <see cref="ExecuteExecutor"/> class.
    /// </summary>
    public ExecuteExecutor(
        IDeploymentLogger deploymentLogger,
        IDeploymentDataService deploymentDataService,
        IExecuteService executeService,
        IOSInfoService oSInfoService,
        ISystemProgramsService systemProgramsService,
        IAnnouncementService announcementService)
        : base(deploymentLogger, deploymentDataService, oSInfoService, announcementService, systemProgramsService)
    {
        this.deploymentLogger = deploymentLogger ?? throw new ArgumentNullException(nameof(deploymentLogger));
        this.deploymentDataService = deploymentDataService ?? throw new ArgumentNullException(nameof(deploymentDataService));
        this.executeService = executeService ?? throw new ArgumentNullException(nameof(executeService));
    }

    /// <inheritdoc />
    public async Task ExecuteAsync(CancellationToken cancellationToken)
    {
        // A failed OS check ends the stage before any package is run.
        if (!await ExecuteOSRequirementCheckAsync(cancellationToken))
        {
            return;
        }

        await ExecuteAlreadyUpToDateCheckAsync(cancellationToken);

        var deploymentInfo = await deploymentDataService.GetDeploymentInfoAsync(cancellationToken);
        var deploymentStatusInfo = await deploymentDataService.GetDeploymentStatusAsync(cancellationToken);
        // The list is fixed here. Status changes made in the loop do not add or remove packages.
        var packagesToExecute = deploymentStatusInfo.Packages.Where(DeploymentStatusHelper.PackageExecuteWorkNeeded).ToList();
        deploymentLogger.LogInformation($"Deployment execute time met. [{packagesToExecute.Count}] package(s) still need to be executed.");

        // As for downloads, one time limit covers every package of this stage.
        using var timedCancellationToken = new CancellationTokenSource(deploymentInfo.MaxAllowedExecuteTime.ToTimeSpan());
        // The linked token goes only to ExecutePackageAsync. Status saves use the caller's token.
        using var linkedCancellationToken = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, timedCancellationToken.Token);
        foreach (var package in packagesToExecute)
        {
            try
            {
                // Executing is saved before the package runs, so an interrupted run leaves that
                // state on record.
                DeploymentStatusHelper.UpdatePackageExecuteStatus(deploymentLogger, deploymentStatusInfo, package.PackageId, package.PackageName, DeviceDeploymentStatus.Executing, string.Empty);
                await deploymentDataService.SetDeploymentStatusAsync(deploymentStatusInfo, cancellationToken);

                var deploymentPackage =
                    deploymentInfo.Packages.FirstOrDefault(p => p.PackageId == package.PackageId) ??
                    throw new Exception($"Unexpected package detected in {nameof(deploymentStatusInfo)} [{package.PackageId}] - id not found in local {nameof(deploymentInfo)}.");

                // Only exit code 0 counts as success. Any other code, including a negative one, is
                // Failed with the code in the message.
                var exitCode = await executeService.ExecutePackageAsync(deploymentPackage, deploymentStatusInfo, linkedCancellationToken.Token, deploymentLogger);

                DeploymentStatusHelper.UpdatePackageExecuteStatus(
                    deploymentLogger,
                    deploymentStatusInfo,
                    package.PackageId,
                    package.PackageName,
                    exitCode == 0 ? DeviceDeploymentStatus.Completed : DeviceDeploymentStatus.Failed,
                    exitCode == 0 ? string.Empty : $"Package execution returned exit code [{exitCode}]");
                await deploymentDataService.SetDeploymentStatusAsync(deploymentStatusInfo, cancellationToken);
            }
            catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
            {
                // The service is stopping, as it does to update itself: the package finishes
                // installing while the service restarts, so it is not run again at the next start.
                DeploymentStatusHelper.UpdatePackageExecuteStatus(deploymentLogger, deploymentStatusInfo, package.PackageId, package.PackageName, DeviceDeploymentStatus.Rebooting, "Service stopped during package execution");
                // CancellationToken.None is used because the caller's token is already cancelled
                // at this point.
                await deploymentDataService.SetDeploymentStatusAsync(deploymentStatusInfo, CancellationToken.None);
                // Rethrowing ends the stage. Packages after this one keep their current status.
                throw;
            }
            catch (Exception)
            {
                // The when filter above sends a cancellation caused by the time limit here, since
                // the caller's token is not cancelled then. Such a package is marked Failed and
                // the loop goes on with the next.
                DeploymentStatusHelper.UpdatePackageExecuteStatus(
                    deploymentLogger,
                    deploymentStatusInfo,
                    package.PackageId,
                    package.PackageName,
                    DeviceDeploymentStatus.Failed,
                    "Package execution error");
                await deploymentDataService.SetDeploymentStatusAsync(deploymentStatusInfo, cancellationToken);
            }
        }

        deploymentLogger.LogInformation("Deployment execute stage complete.");
    }
}
