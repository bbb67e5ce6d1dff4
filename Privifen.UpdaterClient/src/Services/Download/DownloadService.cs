using Privifen.DeviceUpdater.Models.ClientUpdate;
using Privifen.UpdaterClient.Services.DeploymentData;
using Privifen.UpdaterClient.Services.Server;
using Privifen.UpdaterClient.Utility;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.Diagnostics;
using System.IO.Abstractions;
using System.Net.Http.Headers;

namespace Privifen.UpdaterClient.Services.Download
{
    /// <summary>
    /// Implements <see cref="IDownloadService"/>
    /// </summary>
    public class DownloadService : IDownloadService
    {
        /// <summary>
        /// Instance of the <see cref="IServerService"/>
        /// </summary>
        private readonly IServerService serverService;

        /// <summary>
        /// Instance of <see cref="IFileSystem"/>
        /// </summary>
        private readonly IFileSystem fileSystem;

        /// <summary>
        /// Directory to store downloaded packages
        /// </summary>
        private readonly string packagesDirectory;

        /// <summary>
        /// Instance of this <see cref="ILogger{TCategoryName}"/>
        /// </summary>
        private readonly ILogger<DownloadService> logger;

        /// <summary>
        /// CancellationTokenSource used internally to represent the Cancelled state.
        /// </summary>
        private readonly CancellationTokenSource cancellationTokenSource = new();

        /// <summary>
        /// The timeout value to use when downloading a package.
        /// </summary>
        private readonly TimeSpan httpClientTimeout = TimeSpan.FromHours(1);

        /// <summary>
        /// Instance of <see cref="IDeploymentDataService"/> to use while working with data on the local disk.
        /// </summary>
        private readonly IDeploymentDataService deploymentDataService;

        /// <summary>
        /// Gets a boolean value indicating if the service has been canceled or stopped.
        /// </summary>
        public bool IsCanceledOrStopped => cancellationTokenSource.IsCancellationRequested;

        /// <summary>
        /// Initializes a new instance of <see cref="DownloadService"/>
        /// </summary>
        /// <param name="serverService">Instance of <see cref="IServerService"/> to be used.</param>
        /// <param name="logger">To be used for logging.</param>
        /// <param name="deploymentDataService">Instance of <see cref="IDeploymentDataService"/> to be used.</param>
        /// <param name="fileSystem">Instance of <see cref="IFileSystem"/> to be used.</param>
        /// <param name="packagesDirectory">The directory to be used to store downloaded packages.</param>
        public DownloadService(
            IServerService serverService,
            ILogger<DownloadService> logger,
            IDeploymentDataService deploymentDataService,
            IFileSystem fileSystem,
            string packagesDirectory)
        {
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            this.deploymentDataService = deploymentDataService ?? throw new ArgumentNullException(nameof(deploymentDataService));
            this.fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
            this.packagesDirectory = packagesDirectory ?? throw new ArgumentNullException(nameof(packagesDirectory));
            this.serverService = serverService ?? throw new ArgumentNullException(nameof(serverService));
        }

        /// <summary>
        /// Verifies that the amount of free disk space of the volume that the package will be downloaded to is enough in order to download that package without filling up the disk.
        /// </summary>
        /// <param name="requiredSpaceInBytes">The amount of storage required in bytes.</param>
        /// <returns>True if the volume has at least the required free space.</returns>
        public bool VerifyMinimumDiskSpace(long requiredSpaceInBytes)
        {
            var driveRoot = Path.GetPathRoot(packagesDirectory);
            var drives = fileSystem.DriveInfo.GetDrives().ToList();

            return
                drives.FirstOrDefault(d => d?.Name == driveRoot)
                    ?.AvailableFreeSpace >= requiredSpaceInBytes;
        }

        /// <summary>
        /// Downloads the payload file from the server.
        /// </summary>
        /// <param name="deploymentPackageInfo">The download instructions for the package</param>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/> to be used</param>
        /// <returns>With a boolean value indicating if the package was successfully downloaded.</returns>
        public async Task<bool> DownloadPackageAsync(DeploymentPackageInfo deploymentPackageInfo, CancellationToken cancellationToken)
        {
            var fileExtension = GetFileExtensionFromPackageInfo(deploymentPackageInfo);
            var destinationFilepath = Path.Combine(packagesDirectory, deploymentPackageInfo.PackageId + fileExtension);

            logger.LogInformation($"Starting download to [{destinationFilepath}]");
            Stopwatch stopwatch = Stopwatch.StartNew();

            long destinationFileLength = 0L;

            var destinationFileInfo = fileSystem.FileInfo.New(destinationFilepath);

            if (destinationFileInfo.Exists)
            {
                destinationFileLength = destinationFileInfo.Length;
            }

            if (destinationFileInfo.Exists && destinationFileLength > deploymentPackageInfo.Size)
            {
                fileSystem.File.Delete(destinationFilepath);
                destinationFileLength = 0L;
            }

            while (destinationFileLength < deploymentPackageInfo.Size)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return false;
                }

                using (var saveFileStream = new FileStream(destinationFilepath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Delete, 4096, true))
                using (var request = new HttpRequestMessage())
                {
                    request.Method = new HttpMethod("GET");
                    request.RequestUri = new Uri(deploymentPackageInfo.DownloadUri, UriKind.Absolute);

                    if (destinationFileInfo.Exists && destinationFileLength < deploymentPackageInfo.Size)
                    {
                        request.Headers.Range = new RangeHeaderValue(destinationFileLength, deploymentPackageInfo.Size);
                        logger.LogDebug($"[{destinationFileLength}] bytes have already been downloaded for [{destinationFilepath}].  Adding range request header for bytes [{request.Headers.Range.Ranges.First().From}-{request.Headers.Range.Ranges.First().To}]");
                    }

                    using (var hashingStream = new HashingStream(saveFileStream))
                    {
                        if (destinationFileInfo.Exists)
                        {
                            logger.LogDebug($"Priming stream hash with existing file data [{destinationFilepath}]...");

                            try
                            {
                                await hashingStream.PrimeHashAsync(CancellationToken.None);
                            }
                            catch (Exception ex) { ex.ToString(); }
                        }

                        logger.LogDebug($"Downloading remaining [{deploymentPackageInfo.Size - destinationFileLength}] package bytes...");

                        try
                        {
                            var client = await serverService.GetHttpClientAsync(cancellationToken);
                            client.Timeout = httpClientTimeout;

                            using (var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken))
                            {
                                response.EnsureSuccessStatusCode();

                                logger.LogDebug($"Received 'ResponseHeadersRead' response from server: [{(int)response.StatusCode}/{response.StatusCode}]");

                                await response.Content.CopyToAsync(hashingStream, cancellationToken);

                                logger.LogDebug($"Finalizing hash for downloaded data...");
                                hashingStream.FinalizeHash();

                                var hash = Convert.ToHexString(hashingStream.Hash.ToArray()).ToLowerInvariant();

                                stopwatch.Stop();

                                if (deploymentPackageInfo.Hash == hash)
                                {
                                    logger.LogInformation($"Download verification success! Package [{destinationFilepath}] has successfully downloaded. Duration [{stopwatch.Elapsed}]");
                                }
                                else
                                {
                                    logger.LogError($"Download verification failed. Expected hash [{deploymentPackageInfo.Hash}] Actual hash [{hash}]");
                                    fileSystem.File.Delete(destinationFilepath);
                                    return false;
                                }
                            }
                        }
                        catch (Exception e) when (e.Message.Contains("An established connection was aborted by the software in your host machine."))
                        {
                            logger.LogError($"Error occured while downloading {destinationFilepath}! The connection was interrupted, going to retry!  Error: {e.Message}");
                        }
                        catch (Exception e) when (e.Message.Contains("No such host is known"))
                        {
                            logger.LogError($"Error occured while downloading {destinationFilepath}! Can not reach host, going to retry!  Error: {e.Message}");
                        }
                        catch (Exception e) when (e.Message.Contains($"A connection attempt failed because the connected party did not properly respond after a period of time, or established connection failed because connected host has failed to respond"))
                        {
                            logger.LogError($"Error occured while downloading {destinationFilepath}! Can not reach host, going to retry!  Error: {e.Message}");
                        }
                    }
                }

                destinationFileInfo = fileSystem.FileInfo.New(destinationFilepath);

                if (destinationFileInfo.Exists)
                {
                    destinationFileLength = destinationFileInfo.Length;
                }
            }
            return true;
        }

        private string GetFileExtensionFromPackageInfo(DeploymentPackageInfo deploymentPackageInfo)
        {
            if (deploymentPackageInfo.InstallerInfo.ProductId == Constants.Announcements.ObdeniaAnnouncementProductId)
            {
                return ".dakannouncements";
            }

            return deploymentPackageInfo.PackageType switch
            {
                PackageType.WINDOWS_EXE => ".exe",
                PackageType.WINDOWS_MSI => ".msi",
                PackageType.LINUX_DEB => ".deb",
                _ => ""
            };
        }
    }
}
