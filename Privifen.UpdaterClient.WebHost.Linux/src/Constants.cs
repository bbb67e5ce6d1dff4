using System.IO;

namespace Privifen.UpdaterClient.WebHost.Linux;

/// <summary>
/// Defines constants for things that will not be changed.
/// </summary>
public static class Constants
{
    /// <summary>
    /// Constant values specific to the filesystem.
    /// </summary>
    public static class Filesystem
    {
        /// <summary>
        /// The writable root directory to the updater service.
        /// </summary>
        public static readonly string ProgramDataFolderPath =
            "/var/lib/updaterclient";

        /// <summary>
        /// The path to the configuration file.
        /// </summary>
        public static readonly string ConfigFilePath = Path.Combine(
            ProgramDataFolderPath,
            "config.json");

        /// <summary>
        /// The path to the machine configuration file.
        /// </summary>
        public static readonly string MachineConfigFilePath = Path.Combine(
            ProgramDataFolderPath,
            "machineConfig.json");

        /// <summary>
        /// The directory holding the packages.
        /// </summary>
        public static readonly string PackagesDirectory = Path.Combine(
            ProgramDataFolderPath,
            "packages");

        /// <summary>
        /// The base directory for deployment data.
        /// </summary>
        public static readonly string DeploymentBaseDirectory = Path.Combine(
            ProgramDataFolderPath,
            "deployment");

        /// <summary>
        /// The path to the deployment info data.
        /// </summary>
        public static readonly string DeploymentInfoFilepath = Path.Combine(
            DeploymentBaseDirectory,
            "info");

        /// <summary>
        /// The path to the deployment status data.
        /// </summary>
        public static readonly string DeploymentStatusFilepath = Path.Combine(
            DeploymentBaseDirectory,
            "status");

        /// <summary>
        /// The path to the deployment log data.
        /// </summary>
        public static readonly string DeploymentLogFilepath = Path.Combine(
            DeploymentBaseDirectory,
            "log");
    }
}
