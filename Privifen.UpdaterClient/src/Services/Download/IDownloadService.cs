/*
 * Contract for checking disk space against a required byte count and for downloading one
 * deployment package, each reporting success as a bool.
 */
using Privifen.DeviceUpdater.Models.ClientStatus;
using Privifen.DeviceUpdater.Models.ClientUpdate;
using System.Threading;
using System.Threading.Tasks;

namespace Privifen.UpdaterClient.Services.Download;

public interface IDownloadService
{
    public bool VerifyMinimumDiskSpace(long requiredSpaceInBytes);

    public Task<bool> DownloadPackageAsync(
        DeploymentPackageInfo downloadInfo,
        CancellationToken cancellationToken);
}
