using Privifen.DeviceUpdater.Models.ClientStatus;
using Privifen.DeviceUpdater.Models.ClientUpdate;
using Privifen.UpdaterClient.Worker.Logging;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Privifen.UpdaterClient.Services.Announcement
{
    /// <summary>
    /// EmptyAnnouncementService does nothing. We need some sort of service instance to inject for our interface
    /// because the Privifen installer doesn't provide a true instance of AnnouncementService, but 
    /// many classes demand instance of service at DI startup. 
    /// </summary>
    public class EmptyAnnouncementService : IAnnouncementService
    {
        private readonly ILogger<EmptyAnnouncementService> logger;

        public EmptyAnnouncementService(
            ILogger<EmptyAnnouncementService> logger)
        {
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// Always reports that nothing is installed, returning (false, null) without running
        /// anything, so callers see no announcement product.
        /// </summary>
        public Task<(bool, InstalledProductInfo?)> TryGetAnnouncementInstalledProgramInfoAsync(bool warnOnPermissionsError, CancellationToken cancellationToken, IDeploymentLogger? deploymentLogger)
        {
            deploymentLogger?.LogDebug($"Called {nameof(EmptyAnnouncementService)}.{nameof(TryGetAnnouncementInstalledProgramInfoAsync)}");
            this.logger.LogDebug($"Called {nameof(EmptyAnnouncementService)}.{nameof(TryGetAnnouncementInstalledProgramInfoAsync)}");

            return Task.FromResult<(bool, InstalledProductInfo?)>((false, default));
        }

        /// <summary>
        /// Reports a completed run with exit code 0 without running anything. Callers that read the
        /// result treat the install as done, and no path or arguments are checked.
        /// </summary>
        public Task<(bool, int)> TryInstallLocalAnnouncementPackageAsync(InstallerInfo installerInfo, string pathToAnnouncementFile, CancellationToken cancellationToken, IDeploymentLogger? deploymentLogger)
        {
            deploymentLogger?.LogDebug($"Called {nameof(EmptyAnnouncementService)}.{nameof(TryInstallLocalAnnouncementPackageAsync)}");
            this.logger.LogDebug($"Called {nameof(EmptyAnnouncementService)}.{nameof(TryInstallLocalAnnouncementPackageAsync)}");

            return Task.FromResult<(bool, int)>((true, 0));
        }
    }
}
