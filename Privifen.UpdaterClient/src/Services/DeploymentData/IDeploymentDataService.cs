using Privifen.DeviceUpdater.Models.ClientStatus;
using Privifen.DeviceUpdater.Models.ClientUpdate;
using System.Threading.Tasks;
using System.Threading;

namespace Privifen.UpdaterClient.Services.DeploymentData;

/// <summary>
/// The DeploymentStatusHelper update methods throw on a null status object. Check the result of
/// GetDeploymentStatusAsync before passing it on, since it is null when nothing is cached.
/// </summary>
public interface IDeploymentDataService
{
    // Returns the DeploymentInfo.
    // If there is no DeploymentInfo, returns null
    public Task<DeploymentInfo?> GetDeploymentInfoAsync(CancellationToken cancellationToken);

    // Writes the provided DeploymentInfo to local cache
    public Task SetDeploymentInfoAsync(DeploymentInfo deploymentInfo, CancellationToken cancellationToken);

    // Returns the DeploymentStatus associated with the current DeploymentInfo.
    // If there is no DeploymentStatus, returns null
    public Task<DeploymentStatusInfo?> GetDeploymentStatusAsync(CancellationToken cancellationToken);

    // Writes the provided DeploymentStatusInfo to local cache
    public Task SetDeploymentStatusAsync(DeploymentStatusInfo deploymentStatus, CancellationToken cancellationToken);

    // Returns the current deployment log. Starts empty at the start of the service and gets
    // cleaned up at the start of a deployment
    public Task<string?> GetDeploymentLogAsync(CancellationToken cancellationToken);

    // Writes the provided UpdaterClient Log
    public Task SetDeploymentLogAsync(string log, CancellationToken cancellationToken);
}
