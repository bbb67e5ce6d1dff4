/*
 * Finds and deletes downloaded package files in one packages directory, which the constructor
 * creates if it is absent. Files are matched by any name that contains the package ID, so both
 * lookups use wildcard file-name searches, not exact names.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using Privifen.DeviceUpdater.Models.ClientUpdate;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Privifen.UpdaterClient.Services.Package
{
    public class PackageService : IPackageService
    {
        private readonly ILogger<PackageService> logger;
        private readonly IFileSystem fileSystem;
        private readonly string packagesDirectory;
        public PackageService(ILogger<PackageService> logger, IFileSystem fileSystem, string packagesDirectory)
        {
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            this.fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
            this.packagesDirectory = packagesDirectory ?? throw new ArgumentNullException(nameof(packagesDirectory));

            if (!this.fileSystem.Directory.Exists(this.packagesDirectory))
            {
                this.fileSystem.Directory.CreateDirectory(this.packagesDirectory);
            }
        }

        /// <summary>
        /// A package counts as present only when a file whose name contains the ID but not "_info"
        /// exists and its length in bytes equals the deployment info's Size. A partial download of
        /// a different size returns false.
        /// </summary>
        public bool PackageExists(DeploymentPackageInfo packageDeploymentInfo)
        {
            var downloadedPackage = fileSystem.Directory.GetFiles(packagesDirectory, "*" + packageDeploymentInfo.PackageId + "*")
                .ToList().FirstOrDefault(p => !p.Contains("_info"));
            if (downloadedPackage == null) return false;
            return packageDeploymentInfo.Size == fileSystem.FileInfo.New(downloadedPackage).Length;
        }

        /// <summary>
        /// Deletes every file whose name contains the ID, including any "_info" companion. Finding
        /// none only logs a warning, and the result is true whenever no delete throws.
        /// </summary>
        public bool CleanupPackage(string packageId)
        {
            var packageFiles = fileSystem.Directory.GetFiles(packagesDirectory, $"*{packageId}*");
            if (packageFiles.Length == 0)
                logger.LogWarning("Cleanup package: Package files not found. Package ID: {PackageId}", packageId);
            foreach (var packageFile in packageFiles)
                fileSystem.File.Delete(packageFile);
            return true;
        }
    }
}
