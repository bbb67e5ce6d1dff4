/*
 * Tracks each package's progress in a DeploymentStatusInfo through two phases, download then
 * execute, each held in its own PackageStatusInfo with status, message, start time and duration.
 * The two Update methods create the package entry and status object on demand, stamp a start time
 * when a phase begins and compute elapsed time when it ends. The query methods read those statuses
 * to decide whether download or execute work remains and whether the whole deployment has settled.
 * Execute work is reported only for packages whose download reached DownloadComplete, which keeps
 * the phases in order.
 */
using Privifen.DeviceUpdater.Models.ClientStatus;
using Privifen.DeviceUpdater.Models.DeviceDeploymentStatus;
using System;
using System.Linq;
using Privifen.UpdaterClient.Worker.Logging;
using Google.Protobuf.WellKnownTypes;

namespace Privifen.UpdaterClient.Helpers
{

    public static class DeploymentStatusHelper
    {

        /// <summary>
        /// A missing package entry is created under packageId, with productId as its name. The
        /// clock starts on the first Downloading call, and Duration is set on Unzipping,
        /// DownloadComplete or Failed. For example, a start at 10:00:00 and DownloadComplete at
        /// 10:00:45 gives 45 s; repeating an end status recomputes Duration from the same start.
        /// </summary>
        public static void UpdatePackageDownloadStatus(IDeploymentLogger logger, DeploymentStatusInfo deploymentStatusInfo, string packageId, string productId, DeviceDeploymentStatus status, string message = "")
        {
            if (deploymentStatusInfo == null)
            {
                throw new ArgumentException($"Failed to update package download status. Specified status object is null!", nameof(deploymentStatusInfo));
            }
            DateTime currentDateTime = DateTime.UtcNow;
            logger.LogDebug($"Setting download status for package with Id [{packageId}] and ProductId [{productId}] to [{status}] with message [{message}]" );
            // SingleOrDefault throws InvalidOperationException if two entries share this
            // PackageId, so ids must stay unique within Packages.
            var package = deploymentStatusInfo.Packages.SingleOrDefault(p => p.PackageId == packageId);
            if (package == null)
            {
                package = new PackageDeploymentInfo
                {
                    PackageId = packageId,
                    PackageName = productId
                };
                deploymentStatusInfo.Packages.Add(package);
            }

            package = deploymentStatusInfo.Packages.Single(p => p.PackageId == packageId);

            // DownloadStatus is created lazily, so callers need not preset it. A null message is
            // later stored as empty text.
            if(package.DownloadStatus == null)
            {
                package.DownloadStatus = new PackageStatusInfo();
            }

            // The start time is stamped only once. A repeated Downloading call matches neither
            // branch and only updates status and message. DateTime.UtcNow already has Utc kind,
            // which Timestamp.FromDateTime requires.
            if (status == DeviceDeploymentStatus.Downloading && package.DownloadStatus.StartTimeUtc == null)
            {
                package.DownloadStatus.StartTimeUtc = Timestamp.FromDateTime(DateTime.SpecifyKind(currentDateTime, DateTimeKind.Utc));
            }
            else if (status is DeviceDeploymentStatus.Unzipping or DeviceDeploymentStatus.DownloadComplete or DeviceDeploymentStatus.Failed)
            {
                if (package.DownloadStatus.StartTimeUtc != null)
                {
                    package.DownloadStatus.Duration = (Timestamp.FromDateTime(currentDateTime) - package.DownloadStatus.StartTimeUtc);
                }
            }
            package.DownloadStatus.DeviceDeploymentStatus = status;
            package.DownloadStatus.Message = message ?? string.Empty;
           
        }

        /// <summary>
        /// Same pattern for the execute phase. Executing or Deferring starts the clock, so time
        /// spent deferring counts toward Duration; Completed, Failed or Rebooting sets Duration.
        /// </summary>
        public static void UpdatePackageExecuteStatus(IDeploymentLogger logger, DeploymentStatusInfo deploymentStatusInfo, string packageId, string productId, DeviceDeploymentStatus status,  string message = "")
        {
            if (deploymentStatusInfo == null)
            {
                throw new ArgumentException($"Failed to update package execute status. Specified status object is null!", nameof(deploymentStatusInfo));
            }
            DateTime currentDateTime = DateTime.UtcNow;
            logger.LogDebug($"Updating execute status for package with Id [{packageId}] and ProductId [{productId}] to [{status}] with message [{message}]");

            var package = deploymentStatusInfo.Packages.SingleOrDefault(p => p.PackageId == packageId);
            if (package == null)
            {
                package = new PackageDeploymentInfo
                {
                    PackageId = packageId,
                    PackageName = productId
                };
                deploymentStatusInfo.Packages.Add(package);
            }

            package = deploymentStatusInfo.Packages.Single(p => p.PackageId == packageId);

            if (package.ExecuteStatus == null)
            {
                package.ExecuteStatus = new PackageStatusInfo();
            }

            if ((status == DeviceDeploymentStatus.Executing || status == DeviceDeploymentStatus.Deferring) && package.ExecuteStatus.StartTimeUtc == null)
            {
                package.ExecuteStatus.StartTimeUtc = Timestamp.FromDateTime(DateTime.SpecifyKind(currentDateTime, DateTimeKind.Utc));
            }
            else if (status is DeviceDeploymentStatus.Completed or DeviceDeploymentStatus.Failed or DeviceDeploymentStatus.Rebooting)
            {
                if (package.ExecuteStatus.StartTimeUtc != null)
                {
                    package.ExecuteStatus.Duration = (Timestamp.FromDateTime(currentDateTime) - package.ExecuteStatus.StartTimeUtc);
                }
            }
            package.ExecuteStatus.DeviceDeploymentStatus = status;
            package.ExecuteStatus.Message = message ?? string.Empty;
        }

        // Determines if the deployment represented by the DeploymentStatusInfo object has any work needed to complete
        // the download phase of the deployment.
        public static bool DownloadWorkNeeded(DeploymentStatusInfo deploymentStatusInfo, DateTime downloadAt)
        {
            // Returns false without looking at packages when the status or its Packages is null,
            // or when downloadAt is still later than UtcNow. DateTime comparison ignores Kind, so
            // downloadAt must be UTC. Otherwise it is true if any package's download is Pending or
            // Downloading; an empty list gives false.
            if (deploymentStatusInfo is not { Packages: { } } || downloadAt > DateTime.UtcNow)
            {
                return false;
            }

            return deploymentStatusInfo?.Packages?.Any(p => PackageDownloadWorkNeeded(p)) ?? false;
        }

        // Determines if the deployment represented by the DeploymentStatusInfo object has any work needed to complete
        // the execution phase of the deployment.
        public static bool ExecuteWorkNeeded(DeploymentStatusInfo deploymentStatusInfo, DateTime executeAt)
        {
            // Same gates, using executeAt. A failed download never yields execute work, because
            // PackageExecuteWorkNeeded requires DownloadComplete.
            if (deploymentStatusInfo is not { Packages: { } } || executeAt > DateTime.UtcNow)
            {
                return false;
            }

            return deploymentStatusInfo?.Packages?.Any(p => PackageExecuteWorkNeeded(p)) ?? false;
        }

        // Determines if a deployment is complete by examining the DeploymentStatusInfo object.
        public static bool DeploymentComplete(DeploymentStatusInfo deploymentStatusInfo)
        {
            // An empty or missing package list counts as not complete.
            if (deploymentStatusInfo is not { Packages: { } } || !deploymentStatusInfo.Packages.Any())
            {
                return false;
            }
            // Failed, Completed and Rebooting all count as settled. For example, a package whose
            // download Failed but whose execute status is still Pending keeps the deployment
            // incomplete. Both status objects are read without null checks, so every package must
            // have both set.
            return deploymentStatusInfo.Packages.All(p => !(p.DownloadStatus.DeviceDeploymentStatus == DeviceDeploymentStatus.Pending || p.DownloadStatus.DeviceDeploymentStatus == DeviceDeploymentStatus.Downloading)
                                                          && !(p.ExecuteStatus.DeviceDeploymentStatus == DeviceDeploymentStatus.Pending || p.ExecuteStatus.DeviceDeploymentStatus == DeviceDeploymentStatus.Executing || p.ExecuteStatus.DeviceDeploymentStatus == DeviceDeploymentStatus.Deferring));
        }

        /// <summary>
        /// The null-conditional access means a package with no DownloadStatus yet needs no download
        /// work.
        /// </summary>
        public static bool PackageDownloadWorkNeeded(PackageDeploymentInfo p) 
            => p.DownloadStatus?.DeviceDeploymentStatus == DeviceDeploymentStatus.Pending || p.DownloadStatus?.DeviceDeploymentStatus == DeviceDeploymentStatus.Downloading;

        /// <summary>
        /// Unlike the download check, this reads both status objects directly, so both must be
        /// non-null.
        /// </summary>
        public static bool PackageExecuteWorkNeeded(PackageDeploymentInfo p)
            => (p.DownloadStatus.DeviceDeploymentStatus == DeviceDeploymentStatus.DownloadComplete && p.ExecuteStatus.DeviceDeploymentStatus == DeviceDeploymentStatus.Pending) ||
               (p.DownloadStatus.DeviceDeploymentStatus == DeviceDeploymentStatus.DownloadComplete && p.ExecuteStatus.DeviceDeploymentStatus == DeviceDeploymentStatus.Executing) ||
               (p.DownloadStatus.DeviceDeploymentStatus == DeviceDeploymentStatus.DownloadComplete && p.ExecuteStatus.DeviceDeploymentStatus == DeviceDeploymentStatus.Deferring);
    }

}
