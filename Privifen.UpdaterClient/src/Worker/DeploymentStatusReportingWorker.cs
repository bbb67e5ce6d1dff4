using Privifen.DeviceUpdater.Models.ClientStatus;
using Privifen.UpdaterClient.Helpers;
using Privifen.UpdaterClient.Options;
using Privifen.UpdaterClient.Services.DeploymentData;
using Privifen.UpdaterClient.Services.Server;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Privifen.UpdaterClient.Worker;

/// <summary>
/// Repeatedly posts the stored deployment status and log to the server. Local deployment info is
/// cleared when the status is complete; on a 404 the status and log are cleared with it.
/// </summary>
public class DeploymentStatusReportingWorker(ILogger<DeploymentStatusReportingWorker> logger,
    IDeploymentDataService deploymentDataService,
    IServerService serverService,
    IOptions<ServiceSettings> serviceSettings) : IWorker
{
    private readonly ILogger<DeploymentStatusReportingWorker> logger = logger ?? throw new ArgumentNullException(nameof(logger));
    private readonly IDeploymentDataService deploymentDataService = deploymentDataService ?? throw new ArgumentNullException(nameof(deploymentDataService));
    private readonly IServerService serverService = serverService ?? throw new ArgumentNullException(nameof(serverService));
    private readonly TimeSpan deploymentStatusSendInterval = serviceSettings?.Value?.DeploymentStatusSendInterval ?? throw new ArgumentNullException(nameof(serviceSettings));

    public async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        while (!stoppingToken.IsCancellationRequested)
        {
            var deploymentLog = string.Empty; // Gets set by the GetDeploymentLogAsync method to 'null' if it wasn't found
            try
            {
                var deploymentStatusInfo = await deploymentDataService.GetDeploymentStatusAsync(stoppingToken);
                deploymentLog = await deploymentDataService.GetDeploymentLogAsync(stoppingToken);

                // Nothing is posted until a status exists. The deployment worker creates it on its
                // first pass over a deployment.
                if (deploymentStatusInfo != null)
                {
                    await serverService.PutDeploymentStatusAsync(deploymentStatusInfo, deploymentLog, stoppingToken);
                    logger.LogInformation("Successfully posted deployment status to server.");

                    // We don't want to just rely on this worker knowing the deployment is complete before clearing the data.
                    // If we did, then DeploymentWorker wouldn't have a chance to see the updated status!
                    //
                    // DeploymentWorker removes _ALL_ of the local info on its own terms when the deployment is complete.
                    // This worker will continually post the status/log to the server until that happens.
                    if (DeploymentStatusHelper.DeploymentComplete(deploymentStatusInfo))
                    {
                        logger.LogDebug("Cleaning up local deployment data.");

                        // Only the deployment info is nulled. The deployment worker waits for
                        // exactly this and then clears the status and log itself.
                        await deploymentDataService.SetDeploymentInfoAsync(null, stoppingToken);
                    }
                }
            }
            catch (OperationCanceledException) when (stoppingToken.IsCancellationRequested)
            {
                logger.LogInformation("Cancellation was requested by stopping token");
                break;
            }
            catch (HttpRequestException ex) when (ex.StatusCode == System.Net.HttpStatusCode.NotFound)
            {
                // A 404 means the deployment was withdrawn: its info, status and log are all cleared.
                logger.LogDebug("Cleaning up local deployment data because the deployment was removed on server-side");

                await deploymentDataService.SetDeploymentInfoAsync(null, stoppingToken);
                await deploymentDataService.SetDeploymentStatusAsync(null, stoppingToken);
                await deploymentDataService.SetDeploymentLogAsync(string.Empty, stoppingToken);
            }
            catch (HttpRequestException ex)
            {
                var statusCodeMessage = ex.StatusCode is not null
                    ? $"Status Code [{(int)ex.StatusCode}] "
                    : string.Empty;

                logger.LogWarning($"Deployment status request to server was unsuccessful. {statusCodeMessage}Message [{ex.Message}]");
            }
            catch (Exception ex)
            {

                logger.LogError(ex, "An unexpected error occurred while trying to send deployment status to server");
            }

            // No token is passed, so a stop request is seen only after the full interval has
            // elapsed.
            await Task.Delay(deploymentStatusSendInterval);
        }
    }
}
