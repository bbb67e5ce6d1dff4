/*
 * Contract for installing an announcement package from a local file and for reading its
 * installed-program info. Each returns a tuple whose first element reports success, paired with an
 * int or with product info that may be null.
 */
using Privifen.DeviceUpdater.Models.ClientStatus;
using Privifen.DeviceUpdater.Models.ClientUpdate;
using Privifen.UpdaterClient.Worker.Logging;
using System.Threading.Tasks;
using System.Threading;

namespace Privifen.UpdaterClient.Services.Announcement;

public interface IAnnouncementService
{
    Task<(bool, int)> TryInstallLocalAnnouncementPackageAsync(
        InstallerInfo installerInfo,
        string pathToAnnouncementFile,
        CancellationToken cancellationToken,
        IDeploymentLogger deploymentLogger);

    Task<(bool, InstalledProductInfo?)> TryGetAnnouncementInstalledProgramInfoAsync(
        bool warnOnPermissionsError,
        CancellationToken cancellationToken,
        IDeploymentLogger deploymentLogger);
}
