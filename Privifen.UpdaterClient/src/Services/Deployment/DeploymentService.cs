using Privifen.UpdaterClient.Services.DeploymentData;
using Privifen.UpdaterClient.Services.Server;
using Privifen.UpdaterClient.Worker;
using Microsoft.Extensions.Logging;

namespace Privifen.UpdaterClient.Services.Deployment
{
    /// <summary>
    /// Implements <see cref="IDeploymentService"/> to coordinate interacting with the deployment server.
    /// </summary>
    public class DeploymentService : IDeploymentService
    {
        /// <summary>
        /// Logging instance.
        /// </summary>
        private readonly ILogger logger;

        /// <summary>
        /// Instance of <see cref="IServerService"/>.
        /// </summary>
        private readonly IServerService serverService;

        /// <summary>
        /// Instance of <see cref="IDeploymentDataService"/>.
        /// </summary>
        private readonly IDeploymentDataService deploymentDataService;

        /// <summary>
        /// Instance of <see cref="IServerDeploymentMonitoringWorker"/>.
        /// </summary>
        private readonly IServerDeploymentMonitoringWorker serverDeploymentMonitoringWorker;

        /// <summary>
        /// Initializes a new instance of <see cref="DeploymentService"/>
        /// </summary>
        /// <param name="logger">Logging service to use.</param>
        /// <param name="serverService">Server service to use.</param>
        /// <param name="deploymentDataService">Deployment data service to use.</param>
        /// <param name="serverDeploymentMonitoringWorker">Server monitor worker service</param>
        public DeploymentService(
            ILogger<DeploymentService> logger,
            IServerService serverService,
            IDeploymentDataService deploymentDataService,
            IServerDeploymentMonitoringWorker serverDeploymentMonitoringWorker)
        {
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            this.serverService = serverService ?? throw new ArgumentNullException(nameof(serverService));
            this.deploymentDataService = deploymentDataService ?? throw new ArgumentNullException(nameof(deploymentDataService));
            this.serverDeploymentMonitoringWorker = serverDeploymentMonitoringWorker ?? throw new ArgumentNullException(nameof(serverDeploymentMonitoringWorker));
        }

        /// <summary>
        /// Create a new deployment request with the server.
        /// </summary>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/> to use.</param>
        /// <returns>If the operation was successful with an error message.</returns>
        public async Task<(bool Success, string? ErrorMessage)> CreateDeploymentAsync(CancellationToken cancellationToken)
        {
            var deploymentInfo = await deploymentDataService.GetDeploymentInfoAsync(cancellationToken);
            if (deploymentInfo != null)
            {
                return (false, "Please wait for the current deployment to complete before requesting a new one.");
            }
            
            if (await serverService.CreateDeploymentAsync(cancellationToken))
            {
                try
                {
                    await serverDeploymentMonitoringWorker.FetchDeploymentInfoAsync(cancellationToken);
                }
                catch(Exception ex)
                {
                    logger.LogWarning(ex, "Error getting deployment info from server.");
                }

                return (true, string.Empty);
            }
            else
            {
                return (false, "Failed to create new deployment.");
            }
        }
    }
}
