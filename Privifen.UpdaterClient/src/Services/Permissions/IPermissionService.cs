/*
 * Declares a cancellable call that takes argument text and a logger and returns a success flag
 * plus a nullable PermissionsServiceResponse.
 */
using Privifen.UpdaterClient.Models;
using Privifen.UpdaterClient.Worker.Logging;

namespace Privifen.UpdaterClient.Services.Permissions;

public interface IPermissionService
{
    public Task<(bool successfullyRan, PermissionsServiceResponse? response)> TryRunLocalPermissionExeGetResponseAsync(string arguments, CancellationToken cancellationToken, IDeploymentLogger deploymentLogger);
}
