/*
 * Declares the client's cancellable calls to a server: getting an HttpClient, putting client and
 * deployment status, getting deployment info and available packages, and creating a deployment.
 */
using Privifen.DeviceUpdater.Models.ClientStatus;
using Privifen.DeviceUpdater.Models.ClientUpdate;
using Privifen.DeviceUpdater.Models.Product;

namespace Privifen.UpdaterClient.Services.Server;

public interface IServerService
{
    public Task<HttpClient> GetHttpClientAsync(CancellationToken cancellationToken);

    public Task PutUpdaterClientStatusAsync(ClientStatusInfo clientStatusInfo, CancellationToken cancellationToken);

    public Task<DeploymentInfo> GetDeploymentInfoAsync(CancellationToken cancellationToken);

    /// <summary>
    /// Takes the deployment log as a separate string beside the status record.
    /// </summary>
    public Task PutDeploymentStatusAsync(DeploymentStatusInfo deploymentStatusInfo, string deploymentLog, CancellationToken cancellationToken);

    public Task<IReadOnlyCollection<productUpdateDetails>> GetAvailablePackagesAsync(string productId, CancellationToken cancellationToken);

    /// <summary>
    /// Returns a bool, so callers can tell whether the deployment was created.
    /// </summary>
    public Task<bool> CreateDeploymentAsync(CancellationToken cancellationToken);
}
