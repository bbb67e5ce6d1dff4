using Privifen.UpdaterClient.Options;
using Privifen.UpdaterClient.Services.DeploymentData;
using Privifen.UpdaterClient.Services.Server;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;

namespace Privifen.UpdaterClient.Worker;

/// <summary>
/// Reconciles the deployment the server assigns with the one stored locally, once per configured
/// check interval.
/// </summary>
public class ServerDeploymentMonitoringWorker(
    ILogger<ServerDeploymentMonitoringWorker> logger,
    IServerService serverService,
    IDeploymentDataService deploymentDataService,
    IOptions<ServiceSettings> serviceSettings)
    : IServerDeploymentMonitoringWorker
{
    private readonly ILogger<ServerDeploymentMonitoringWorker> logger = logger ?? throw new ArgumentNullException(nameof(logger));
    private readonly IServerService serverService = serverService ?? throw new ArgumentNullException(nameof(serverService));
    private readonly IDeploymentDataService deploymentDataService = deploymentDataService ?? throw new ArgumentNullException(nameof(deploymentDataService));
    private readonly TimeSpan serverUpdateCheckInterval = serviceSettings?.Value?.DeploymentCheckInterval ?? throw new ArgumentNullException(nameof(serviceSettings));

    private long lastUpdateTicks; // Cannot be readonly because it is used in Interlocked.Exchange
    /// <summary>
    /// Single permit because FetchDeploymentInfoAsync is public, so the read-compare-write of local
    /// info cannot interleave with another call.
    /// </summary>
    private readonly SemaphoreSlim semaphoreSlim = new SemaphoreSlim(1);

    public DateTime? LastUpdateCheck
    {
        get
        {
            // Zero means no check has completed yet. Interlocked.Read keeps the 64-bit read
            // atomic.
            var ticks = Interlocked.Read(ref lastUpdateTicks);
            return ticks == 0 ? null : new(ticks);
        }
    }

    public async Task ExecuteAsync(CancellationToken cancellationToken)
    {
        while (!cancellationToken.IsCancellationRequested)
        {
            logger.LogDebug("Checking the server for deployment info");

            try
            {
                try
                {
                    await FetchDeploymentInfoAsync(cancellationToken);
                }
                catch (Exception ex)
                {
                    // Since this is a critical task, we just want to log a warning, ignore it, and continue on.
                    logger.LogWarning(ex, "Error getting deployment info from server and/or comparing to local deployment info.");
                }

                // The delay sits inside the outer try, so a stop during it exits the loop cleanly.
                await Task.Delay(serverUpdateCheckInterval, cancellationToken);
            }
            catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
            {
                logger.LogInformation("Cancellation was requested by stopping token");
                break;
            }
        }
    }

    public async Task FetchDeploymentInfoAsync(CancellationToken cancellationToken)
    {
        // No token is passed: a caller waits for a running check to finish even after
        // cancellation.
        await semaphoreSlim.WaitAsync();
        try
        {
            var currentDeploymentInfo = await deploymentDataService.GetDeploymentInfoAsync(cancellationToken);
            var serverDeploymentInfo = await serverService.GetDeploymentInfoAsync(cancellationToken);

            if (currentDeploymentInfo == null && serverDeploymentInfo == null)
            {
                logger.LogTrace("Server check for deplyomentInfo returned empty and no cached deployment info exists");
            }
            // Device isn't deploying, but the server has a deployment for this device
            else if (currentDeploymentInfo == null && serverDeploymentInfo != null)
            {
                logger.LogInformation("Received deployment info from server and no deployment currently in progress. Setting current deployment info: [{serverDeploymentInfo)}]", JsonConvert.SerializeObject(serverDeploymentInfo));

                await deploymentDataService.SetDeploymentInfoAsync(serverDeploymentInfo, cancellationToken);
                // A new deployment starts with an empty log, so text from an earlier deployment is
                // not reported with it.
                await deploymentDataService.SetDeploymentLogAsync(string.Empty, cancellationToken);
            }
            // Device is already deploying, but the server doesn't have content for this device. It could have canceled the deployment or failed!
            // Let the Deployment worker detect this change so that we can still correctly report the status to the server & clean up on errors/anything else that might happen.
            else if (currentDeploymentInfo != null && serverDeploymentInfo == null)
            {
                logger.LogWarning("Device deployment with id [{DeviceDeploymentId}] is currently in progress, but detected null deployment content from server!", currentDeploymentInfo.DeviceDeploymentId);

                // The local info is kept, not cleared, so the deployment worker can still report
                // and clean up. Only MaxAllowedExecuteTime is zeroed. This rewrite repeats on
                // every check for as long as the server returns null.
                currentDeploymentInfo.MaxAllowedExecuteTime = new Google.Protobuf.WellKnownTypes.Duration { Seconds = 0 };

                await deploymentDataService.SetDeploymentInfoAsync(currentDeploymentInfo, cancellationToken);
            }
            // Device is already deploying, but the server has new content for this device
            // NOTE: Currently this part of the code is unreachable. At the moment, only one deployment id can be assigned to each device.
            // This functionality allows for updating a non-null deployment id with the newer content. This is kepts as an "just in case".
            else if (currentDeploymentInfo?.DeviceDeploymentId != serverDeploymentInfo?.DeviceDeploymentId)
            {
                logger.LogWarning("Device deployment info from server with id [{ServerDeviceDeploymentId}] does not match the device deployment id currently in progress [{CurrentDeviceDeploymentId}]!",
                    serverDeploymentInfo?.DeviceDeploymentId,
                    currentDeploymentInfo?.DeviceDeploymentId);

                await deploymentDataService.SetDeploymentInfoAsync(serverDeploymentInfo, cancellationToken);
            }

            // Stamped after every check that did not throw, including the both-null case. Uses
            // local time.
            Interlocked.Exchange(ref lastUpdateTicks, DateTime.Now.Ticks);

        }
        finally
        {
            semaphoreSlim.Release();
        }
    }
}
