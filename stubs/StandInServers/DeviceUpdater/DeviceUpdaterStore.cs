// Stands in for the device updater server's storage: packages, queued deployments and device
// reports, all kept as files in the stand-in's data folder.
using System.Diagnostics;
using System.Security.Cryptography;
using Google.Protobuf.WellKnownTypes;
using Newtonsoft.Json;
using Privifen.DeviceUpdater.Models.ClientStatus;
using Privifen.DeviceUpdater.Models.ClientUpdate;
using Privifen.DeviceUpdater.Models.DeviceDeploymentStatus;
using Privifen.DeviceUpdater.Models.Product;

namespace StandInServers.DeviceUpdater;

public sealed class DeviceUpdaterStore(string folder, ILogger<DeviceUpdaterStore> logger)
{
    private static readonly DeviceDeploymentStatus[] Finished =
    [
        DeviceDeploymentStatus.Completed, DeviceDeploymentStatus.Failed, DeviceDeploymentStatus.Skipped, DeviceDeploymentStatus.Cancelled,
        DeviceDeploymentStatus.AlreadyComplete, DeviceDeploymentStatus.Rebooting,
    ];

    private readonly object sync = new();

    private string Packages => Path.Combine(folder, "packages");

    private string Deployments => Path.Combine(folder, "deployments");

    private string Reports => Path.Combine(folder, "reports");

    public void KeepClientStatus(string deviceId, ClientStatusInfo status)
    {
        Write(Path.Combine(Reports, $"{deviceId}.client.json"), status);
        logger.LogInformation("Device {DeviceId} reported its status: {Status}", deviceId, status);
    }

    public DeploymentInfo? Deployment(string deviceId)
    {
        var path = DeploymentPath(deviceId);
        lock (sync)
        {
            return File.Exists(path) ? JsonConvert.DeserializeObject<DeploymentInfo>(File.ReadAllText(path)) : null;
        }
    }

    /// <summary>
    /// Keeps a report for the device's queued deployment; false when the deployment was withdrawn.
    /// Once every package has finished, the deployment is no longer handed out.
    /// </summary>
    public bool KeepDeploymentStatus(string deviceId, DeploymentStatusInfo status, string? log)
    {
        lock (sync)
        {
            if (Deployment(deviceId)?.DeviceDeploymentId != status.DeviceDeploymentId)
            {
                logger.LogWarning("Device {DeviceId} reported deployment {DeploymentId}, which is not queued for it.", deviceId, status.DeviceDeploymentId);
                return false;
            }

            Write(Path.Combine(Reports, $"{status.DeviceDeploymentId}.status.json"), status);
            File.WriteAllText(Path.Combine(Reports, $"{status.DeviceDeploymentId}.log"), log ?? string.Empty);
            logger.LogInformation("Device {DeviceId} reported deployment {DeploymentId}: {Status}", deviceId, status.DeviceDeploymentId, status);

            if (status.Packages.Count > 0 && status.Packages.All(p => Finished.Contains(p.ExecuteStatus?.DeviceDeploymentStatus ?? DeviceDeploymentStatus.Unknown)))
            {
                File.Move(DeploymentPath(deviceId), Path.Combine(Reports, $"{status.DeviceDeploymentId}.deployment.json"), true);
                logger.LogInformation("Deployment {DeploymentId} of device {DeviceId} has finished.", status.DeviceDeploymentId, deviceId);
            }

            return true;
        }
    }

    public IReadOnlyList<productUpdateDetails> Products(string? productId) =>
        ReadPackages()
            .Where(p => string.IsNullOrEmpty(productId) || p.ProductId == productId)
            .Select(p => new productUpdateDetails { Id = p.ProductId, Name = p.ProductId, Version = p.Version })
            .ToList();

    /// <summary>
    /// Queues for the device a deployment of every package it holds, due now.
    /// </summary>
    public DeploymentInfo? Queue(string deviceId, string baseUri)
    {
        var packages = ReadPackages().ToList();
        if (packages.Count == 0)
        {
            return null;
        }

        var deployment = new DeploymentInfo
        {
            DeviceDeploymentId = Guid.NewGuid().ToString(),
            DownloadAtUtc = Timestamp.FromDateTime(DateTime.UtcNow),
            ExecuteAtUtc = Timestamp.FromDateTime(DateTime.UtcNow),
            MaxAllowedDownloadTime = Duration.FromTimeSpan(TimeSpan.FromMinutes(30)),
            MaxAllowedExecuteTime = Duration.FromTimeSpan(TimeSpan.FromMinutes(30)),
            DeploymentLogLevel = DeploymentLogLevel.Info,
        };
        deployment.Packages.AddRange(packages.Select(p => new DeploymentPackageInfo
        {
            PackageId = Path.GetFileNameWithoutExtension(p.File),
            DownloadUri = $"{baseUri}packages/{Uri.EscapeDataString(Path.GetFileName(p.File))}",
            Size = p.Size,
            Hash = p.Hash,
            PackageType = PackageType.LINUX_DEB,
            Version = p.Version,
            InstallerInfo = new InstallerInfo { ProductId = p.ProductId },
        }));

        lock (sync)
        {
            Write(DeploymentPath(deviceId), deployment);
        }

        logger.LogInformation("Queued deployment {DeploymentId} for device {DeviceId}: {Deployment}", deployment.DeviceDeploymentId, deviceId, deployment);
        return deployment;
    }

    public string? PackagePath(string file)
    {
        var path = Path.Combine(Packages, Path.GetFileName(file));
        return File.Exists(path) ? path : null;
    }

    private string DeploymentPath(string deviceId) => Path.Combine(Deployments, $"{Path.GetFileName(deviceId)}.json");

    private IEnumerable<Package> ReadPackages()
    {
        if (!Directory.Exists(Packages))
        {
            return [];
        }

        return Directory.EnumerateFiles(Packages, "*.deb").Select(file =>
        {
            var fields = Fields(file);
            using var stream = File.OpenRead(file);
            return new Package(file, fields["Package"], fields["Version"], stream.Length, Convert.ToHexString(SHA256.HashData(stream)).ToLowerInvariant());
        }).ToList();
    }

    /// <summary>The Package and Version control fields of a .deb, as dpkg-deb reads them.</summary>
    private static Dictionary<string, string> Fields(string file)
    {
        using var process = Process.Start(new ProcessStartInfo("dpkg-deb", ["--field", file, "Package", "Version"]) { RedirectStandardOutput = true })!;
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output.Split('\n', StringSplitOptions.RemoveEmptyEntries)
            .Select(line => line.Split(':', 2))
            .Where(pair => pair.Length == 2)
            .ToDictionary(pair => pair[0].Trim(), pair => pair[1].Trim());
    }

    private static void Write(string path, object value)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, JsonConvert.SerializeObject(value, Formatting.Indented));
    }

    private sealed record Package(string File, string ProductId, string Version, long Size, string Hash);
}
