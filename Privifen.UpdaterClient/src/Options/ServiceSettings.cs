using System;

namespace Privifen.UpdaterClient.Options
{
    /// <summary>
    /// Defaults are 10 minutes, 10 minutes, 1 minute and 5 seconds. Public setters let callers
    /// replace each one independently.
    /// </summary>
    public class ServiceSettings
    {
        /// <summary>
        /// The time in between checks of the device updater api for deployments.
        /// </summary>
        public TimeSpan DeploymentCheckInterval { get; set; } = TimeSpan.FromMinutes(10);

        /// <summary>
        /// The time in between sending client status to the device updater api.
        /// </summary>
        public TimeSpan ClientStatusSendInterval { get; set; } = TimeSpan.FromMinutes(10);

        /// <summary>
        /// The time in between sending deployment status to the device updater api.
        /// </summary>
        public TimeSpan DeploymentStatusSendInterval { get; set; } = TimeSpan.FromMinutes(1);

        /// <summary>
        /// The time in between runs of the deployment worker.
        /// </summary>
        public TimeSpan DeploymentWorkerInterval { get; set; } = TimeSpan.FromSeconds(5);
    }
}
