using Privifen.DeviceUpdater.Models.ClientStatus;
using Privifen.DeviceUpdater.Models.ClientUpdate;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.IO.Abstractions;

namespace Privifen.UpdaterClient.Services.DeploymentData
{
    /// <summary>
    /// Implements <see cref="IDeploymentDataService"/> to provide file access on the local disk and in-memory caching. 
    /// </summary>
    public class DeploymentDataService : IDeploymentDataService
    {
        /// <summary>
        /// These semaphores are static, so every instance of this service shares them, even
        /// instances built with different file paths. Each one admits one caller at a time, and
        /// each guards its own file.
        /// </summary>
        private static readonly SemaphoreSlim infoSemaphore = new SemaphoreSlim(1);
        private static readonly SemaphoreSlim statusSemaphore = new SemaphoreSlim(1);
        private static readonly SemaphoreSlim logSemaphore = new SemaphoreSlim(1);

        /// <summary>
        /// Logger instance.
        /// </summary>
        private readonly ILogger<DeploymentDataService> logger;

        /// <summary>
        /// Instance of <see cref="IFileSystem"/>
        /// </summary>
        private readonly IFileSystem fileSystem;

        /// <summary>
        /// The filepath to be used when getting and setting the deployment info on the local disk.
        /// </summary>
        private readonly string deploymentInfoFilepath;

        /// <summary>
        /// The filepath to be used when getting and setting the deployment status on the local disk.
        /// </summary>
        private readonly string deploymentStatusFilepath;

        /// <summary>
        /// The filepath to be used when getting and setting the deployment log on the local disk.
        /// </summary>
        private readonly string deploymentLogFilepath;

        /// <summary>
        /// Our in-memory cache of the deployment info.
        /// </summary>
        private DeploymentInfo? deploymentInfo;

        /// <summary>
        /// Our in-memory cache of the deployment status.
        /// </summary>
        private DeploymentStatusInfo? deploymentStatusInfo;

        /// <summary>
        /// Our in-memory cache of the deployment log.
        /// </summary>
        private string? deploymentLog;

        /// <summary>
        /// Initializes a new instance of <see cref="DeploymentDataService"/>
        /// </summary>
        /// <param name="logger">Logger instance to use.</param>
        /// <param name="fileSystem">Instance of <see cref="IFileSystem"/></param>
        /// <param name="deploymentInfoFilepath">The filepath to be used when getting and setting the deployment info on the local disk.</param>
        /// <param name="deploymentStatusFilepath">The filepath to be used when getting and setting the deployment status on the local disk.</param>
        /// <param name="deploymentLogFilepath">The filepath to be used when getting and setting the deployment log on the local disk.</param>
        public DeploymentDataService(
            ILogger<DeploymentDataService> logger,
            IFileSystem fileSystem,
            string deploymentInfoFilepath,
            string deploymentStatusFilepath,
            string deploymentLogFilepath)
        {
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            this.fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
            this.deploymentInfoFilepath = !string.IsNullOrWhiteSpace(deploymentInfoFilepath)
                ? deploymentInfoFilepath
                : throw new ArgumentNullException(nameof(deploymentInfoFilepath));
            this.deploymentStatusFilepath = !string.IsNullOrWhiteSpace(deploymentStatusFilepath)
                ? deploymentStatusFilepath
                : throw new ArgumentNullException(nameof(deploymentStatusFilepath));
            this.deploymentLogFilepath = !string.IsNullOrWhiteSpace(deploymentLogFilepath)
                ? deploymentLogFilepath
                : throw new ArgumentNullException(nameof(deploymentLogFilepath));
        }

        /// <summary>
        /// Get the current <see cref="DeploymentInfo"/>. This object represents the instructions outlining what packages the server wants us download and execute.
        /// </summary>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/> to use.</param>
        /// <returns>The current instance of <see cref="DeploymentInfo"/></returns>
        public async Task<DeploymentInfo?> GetDeploymentInfoAsync(CancellationToken cancellationToken)
        {
            if (deploymentInfo == null)
            {
                // The wait sits outside the try block. A cancelled wait never took the semaphore,
                // so it must not reach the Release in finally.
                await infoSemaphore.WaitAsync(cancellationToken);

                try
                {
                    // A missing, empty or whitespace-only file leaves the cache null. Every later
                    // call then reads the disk again, until a file with content appears or a value
                    // is set.
                    if (fileSystem.File.Exists(deploymentInfoFilepath))
                    {
                        logger.LogDebug($"Reading deploymentInfo from disk at [{deploymentInfoFilepath}]"); ;
                        var serializedDeploymentInfo = await fileSystem.File.ReadAllTextAsync(deploymentInfoFilepath, cancellationToken);

                        if (!string.IsNullOrWhiteSpace(serializedDeploymentInfo))
                        {
                            logger.LogDebug($"Read the following deploymentInfo from disk [{serializedDeploymentInfo}]");
                            // A file written after setting null holds the text "null". That text
                            // deserializes back to null, so the cache stays empty.
                            deploymentInfo = JsonConvert.DeserializeObject<DeploymentInfo>(serializedDeploymentInfo);
                        }
                    }
                }
                finally
                {
                    infoSemaphore.Release();
                }
            }

            return deploymentInfo;
        }

        /// <summary>
        /// Cache the current <see cref="DeploymentInfo"/>. This object represents the instructions outlining what packages the server wants us download and execute.
        /// </summary>
        /// <param name="deploymentInfo">The <see cref="DeploymentInfo"/> to be cached.</param>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/> to use.</param>
        public async Task SetDeploymentInfoAsync(DeploymentInfo? deploymentInfo, CancellationToken cancellationToken)
        {
            // The cache holds the object built here, not the caller's instance.
            var clone = deploymentInfo == null
                ? null
                : new DeploymentInfo(deploymentInfo);

            // This uses the type's own != operator. When it reports no difference, the file is not
            // touched.
            if (this.deploymentInfo != clone)
            {
                // GetDirectoryName returns null for a root path, so no directory is created in
                // that case.
                var directoryName = Path.GetDirectoryName(deploymentInfoFilepath);

                await infoSemaphore.WaitAsync(cancellationToken);

                try
                {
                    // WriteAllTextAsync does not create missing directories, so the folder is made
                    // first.
                    if (directoryName != null && !fileSystem.Directory.Exists(directoryName))
                    {
                        fileSystem.Directory.CreateDirectory(directoryName);
                    }

                    logger.LogDebug($"Storing deployment info: [{JsonConvert.SerializeObject(clone)}]");
                    // Serializing null gives the text "null", not a null string, so that is what
                    // ends up on disk.
                    var serializedDeploymentInfo = JsonConvert.SerializeObject(clone, Formatting.Indented) ?? string.Empty;
                    await fileSystem.File.WriteAllTextAsync(deploymentInfoFilepath, serializedDeploymentInfo, cancellationToken);
                    // The cache is updated only after the write succeeds. If the write throws, the
                    // old cached value stays.
                    this.deploymentInfo = clone;
                }
                finally
                {
                    infoSemaphore.Release();
                }
            }
            else
            {
                logger.LogDebug("Deployment info already matches, nothing to update.");
            }
        }

        /// <summary>
        /// Gets the current <see cref="DeploymentStatusInfo"/> the client has reported to the server.
        /// </summary>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/> to use.</param>
        /// <returns>The current instance of <see cref="DeploymentStatusInfo"/></returns>
        public async Task<DeploymentStatusInfo?> GetDeploymentStatusAsync(CancellationToken cancellationToken)
        {
            // A missing or blank status file leaves the cache null, so each call retries the disk
            // read.
            if (deploymentStatusInfo == null)
            {
                // Acquired outside the try block for the same reason as the info semaphore: a
                // cancelled wait has nothing to release.
                await statusSemaphore.WaitAsync(cancellationToken);

                try
                {
                    if (fileSystem.File.Exists(deploymentStatusFilepath))
                    {
                        var serializedDeploymentStatusInfo = await fileSystem.File.ReadAllTextAsync(deploymentStatusFilepath, cancellationToken);

                        if (!string.IsNullOrWhiteSpace(serializedDeploymentStatusInfo))
                        {
                            deploymentStatusInfo = JsonConvert.DeserializeObject<DeploymentStatusInfo>(serializedDeploymentStatusInfo);
                        }
                    }
                }
                finally
                {
                    statusSemaphore.Release();
                }
            }

            return deploymentStatusInfo;
        }

        /// <summary>
        /// Sets/Caches the <see cref="DeploymentStatusInfo"/> the client has reported to the server.
        /// </summary>
        /// <param name="deploymentStatus">The <see cref="DeploymentStatusInfo"/> to be cached.</param>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/> to use.</param>
        public async Task SetDeploymentStatusAsync(DeploymentStatusInfo? deploymentStatus, CancellationToken cancellationToken)
        {
            // The cache keeps this new object rather than the caller's reference.
            var clone = deploymentStatus == null
                ? null
                : new DeploymentStatusInfo(deploymentStatus);

            if (deploymentStatusInfo != clone)
            {
                var directoryName = Path.GetDirectoryName(deploymentStatusFilepath);
                await statusSemaphore.WaitAsync(cancellationToken);

                try
                {
                    if (directoryName != null && !fileSystem.Directory.Exists(directoryName))
                    {
                        fileSystem.Directory.CreateDirectory(directoryName);
                    }

                    logger.LogDebug($"Storing deployment status: [{JsonConvert.SerializeObject(clone)}]"); ;
                    var serializedDeploymentStatusInfo = JsonConvert.SerializeObject(clone, Formatting.Indented) ?? string.Empty;
                    // The status is written to disk before it is cached, so a failed write leaves
                    // the previous cached status in place.
                    await fileSystem.File.WriteAllTextAsync(deploymentStatusFilepath, serializedDeploymentStatusInfo, cancellationToken);
                    deploymentStatusInfo = clone;
                }
                finally
                {
                    statusSemaphore.Release();
                }
            }
            else
            {
                logger.LogDebug("Deployment status already matches, nothing to update.");
            }
        }

        /// <summary>
        /// Gets the current deployment log.
        /// </summary>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/> to use.</param>
        /// <returns>The current deployment log.</returns>
        public async Task<string?> GetDeploymentLogAsync(CancellationToken cancellationToken)
        {
            // An empty or whitespace cache counts as not loaded. After an empty log is set, every
            // call reads the file again.
            if (string.IsNullOrWhiteSpace(deploymentLog))
            {
                await logSemaphore.WaitAsync(cancellationToken);

                try
                {
                    // With no file, the cache keeps whatever it held, which may be null or an
                    // empty string.
                    if (fileSystem.File.Exists(deploymentLogFilepath))
                    {
                        deploymentLog = await fileSystem.File.ReadAllTextAsync(deploymentLogFilepath, cancellationToken);
                    }
                }
                finally
                {
                    logSemaphore.Release();
                }
            }

            return deploymentLog;
        }

        /// <summary>
        /// Sets/Caches the current deployment log.
        /// </summary>
        /// <param name="log">The log to be cached.</param>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/> to use.</param>
        public async Task SetDeploymentLogAsync(string? log, CancellationToken cancellationToken)
        {
            // Null and empty input both become an empty string. For example,
            // SetDeploymentLogAsync(null) writes an empty file and caches "".
            var clone = string.IsNullOrEmpty(log)
                ? string.Empty
                : new string(log);

            // String != compares contents, so storing the same text twice writes the file only
            // once.
            if (deploymentLog != clone)
            {
                var directoryName = Path.GetDirectoryName(deploymentLogFilepath);
                await logSemaphore.WaitAsync(cancellationToken);

                try
                {
                    if (directoryName != null && !fileSystem.Directory.Exists(directoryName))
                    {
                        fileSystem.Directory.CreateDirectory(directoryName);
                    }

                    logger.LogDebug($"Storing deployment log."); ;
                    // The whole file is replaced with the given text, not appended to.
                    await fileSystem.File.WriteAllTextAsync(deploymentLogFilepath, clone, cancellationToken);
                    deploymentLog = clone;
                }
                finally
                {
                    logSemaphore.Release();
                }
            }
            else
            {
                logger.LogDebug("Deployment log already matches, nothing to update.");
            }
        }
    }
}
