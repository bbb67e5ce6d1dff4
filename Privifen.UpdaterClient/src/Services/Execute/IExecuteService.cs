/*
 * Contract for running one package, given the deployment status and a deployment logger, and
 * returning an int result once the asynchronous run finishes.
 */
using Privifen.DeviceUpdater.Models.ClientStatus;
using Privifen.DeviceUpdater.Models.ClientUpdate;
using Privifen.UpdaterClient.Worker.Logging;
using System.Threading.Tasks;
using System.Threading;

namespace Privifen.UpdaterClient.Services.Execute;

public interface IExecuteService
{
    public Task<int> ExecutePackageAsync(
        DeploymentPackageInfo package, DeploymentStatusInfo deploymentStatus, CancellationToken cancellationToken, IDeploymentLogger deploymentLogger);
}
