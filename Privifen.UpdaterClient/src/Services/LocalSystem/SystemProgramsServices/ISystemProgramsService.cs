/*
 * Declares operations for running a program and for querying installed products, with every member
 * taking an IDeploymentLogger.
 */
using Privifen.DeviceUpdater.Models.ClientStatus;
using Privifen.UpdaterClient.Worker.Logging;

namespace Privifen.UpdaterClient.Services.LocalSystem.SystemProgramsServices;

public interface ISystemProgramsService
{
    /// <summary>
    /// Returns an int once the run ends; the flags say whether cancellation should kill the process
    /// and whether the program is an updater client package.
    /// </summary>
    public Task<int> RunProgramAsync(string path, string args, bool shouldKillProcessOnCancellation, bool isUpdaterClientPackage, CancellationToken cancellationToken, IDeploymentLogger deploymentLogger);

    public IEnumerable<InstalledProductInfo> GetInstalledProgramInfos(IDeploymentLogger deploymentLogger);

    public IEnumerable<InstalledProductInfo> GetInstalledProgramInfosByProductId(string productId, IDeploymentLogger deploymentLogger);

    public bool IsProgramInstalled(string productId, IDeploymentLogger deploymentLogger);
}
