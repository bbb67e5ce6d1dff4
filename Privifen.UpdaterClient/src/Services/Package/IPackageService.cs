/*
 * Declares a check for whether a deployment package exists, and cleanup of a package by id.
 */
using Privifen.DeviceUpdater.Models.ClientUpdate;

namespace Privifen.UpdaterClient.Services.Package;

public interface IPackageService
{
    public bool PackageExists(DeploymentPackageInfo packageDeploymentInfo);

    public bool CleanupPackage(string packageId);
}
