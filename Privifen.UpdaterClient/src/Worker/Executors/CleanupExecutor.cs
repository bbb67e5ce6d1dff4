/*
 * Removes each package's local data through the package service after a deployment, driven by the
 * package list in the stored deployment status. Packages are cleaned one at a time, and a failure
 * on one is logged while the loop moves on to the next.
 */
using Privifen.UpdaterClient.Helpers;
using Privifen.UpdaterClient.Services.DeploymentData;
using Privifen.UpdaterClient.Services.Package;
using Privifen.UpdaterClient.Worker.Logging;

namespace Privifen.UpdaterClient.Worker.Executors
{
    public class CleanupExecutor : IExecutor
    {
        private readonly IDeploymentLogger deploymentLogger;
        private readonly IDeploymentDataService deploymentDataService;
        private readonly IPackageService packageService;

        public CleanupExecutor(
            IDeploymentLogger deploymentLogger,
            IDeploymentDataService deploymentDataService,
            IPackageService packageService)
        {
            this.deploymentLogger = deploymentLogger
                ?? throw new ArgumentNullException(nameof(deploymentLogger));
            this.deploymentDataService = deploymentDataService
                ?? throw new ArgumentNullException(nameof(deploymentDataService));
            this.packageService = packageService
                ?? throw new ArgumentNullException(nameof(packageService));
        }

        public async Task ExecuteAsync(CancellationToken cancellationToken)
        {
            this.deploymentLogger.LogInformation("Executing post-deployment local cleanup.");

            var deploymentStatusInfo = await this.deploymentDataService.GetDeploymentStatusAsync(
                cancellationToken);

            // Count == 0 compares false when either part is null, so this branch is taken only for
            // a present, empty list.
            if (deploymentStatusInfo?.Packages?.Count == 0)
            {
                this.deploymentLogger.LogError(
                    "CleanupExecutor was called, but no packages exist in DeploymentStatusInfo!");
            }
            else
            {
                foreach (var package in deploymentStatusInfo.Packages)
                {
                    // Catching per package keeps one failed cleanup from stopping the rest; the
                    // exception is logged with the error.
                    try
                    {
                        this.deploymentLogger.LogInformation(
                            $"Cleaning up package [{package.PackageId}] for PackageName [{package.PackageName}]");

                        // Cleanup is keyed by PackageId only; the name appears just in the log
                        // line above.
                        this.packageService.CleanupPackage(package.PackageId);
                    }
                    catch (Exception e)
                    {
                        this.deploymentLogger.LogError(e, "Error cleaning up package!");
                    }
                }
            }

            this.deploymentLogger.LogInformation("Post-deployment local cleanup complete.");
        }
    }
}
