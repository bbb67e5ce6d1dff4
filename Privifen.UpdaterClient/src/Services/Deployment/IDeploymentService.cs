using System.Threading;
using System.Threading.Tasks;

namespace Privifen.UpdaterClient.Services.Deployment;

/// <summary>
/// Performs the 'create' operation for DeviceUpdater deployments.
/// </summary>
public interface IDeploymentService
{
    /// <summary>
    /// Look for a package specified by the install-from-url command line argument.  If found, create
    /// a deployment object for the package.
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public Task<(bool Success, string? ErrorMessage)> CreateDeploymentAsync(CancellationToken cancellationToken);
}
