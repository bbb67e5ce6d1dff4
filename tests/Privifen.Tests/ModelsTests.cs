/*
 * Checks the generated protobuf models in the assembly holding DeploymentInfo. The first test
 * finds descriptor holders by their Reflection suffix and message types by IMessage, then checks
 * that each file loads and each message type maps to its own descriptor. The second test builds
 * one populated DeploymentInfo and requires JSON and binary copies to equal it.
 */
using System.Reflection;
using Google.Protobuf;
using Google.Protobuf.Reflection;
using Google.Protobuf.WellKnownTypes;
using Newtonsoft.Json;
using Privifen.DeviceUpdater.Models.ClientUpdate;

namespace Privifen.Tests;

public class ModelsTests
{
    [Fact]
    public void Every_descriptor_loads_and_every_message_sits_at_its_position()
    {
        var types = typeof(DeploymentInfo).Assembly.GetTypes();
        // Generated code exposes each proto file's descriptor as a static Descriptor property on a
        // class with the Reflection suffix, and reading it loads the file.
        var files = types.Where(t => t.Name.EndsWith("Reflection"))
            .Select(t => (FileDescriptor)t.GetProperty("Descriptor")!.GetValue(null)!).ToList();
        var messages = types.Where(t => typeof(IMessage).IsAssignableFrom(t) && !t.IsAbstract).ToList();

        // The expected file count is fixed at 12, so adding or removing a proto file breaks this
        // line.
        Assert.Equal(12, files.Count);
        // Each message type's static Descriptor must report that same type as its ClrType.
        Assert.All(messages, t => Assert.Equal(t, ((MessageDescriptor)t.GetProperty("Descriptor", BindingFlags.Public | BindingFlags.Static)!.GetValue(null)!).ClrType));
        // MessageTypes lists only each file's top-level messages, while GetTypes also returns
        // nested classes, so the totals match only while no message is nested.
        Assert.Equal(messages.Count, files.Sum(f => f.MessageTypes.Count));
    }

    [Fact]
    public void Deployment_info_round_trips_through_json_and_binary()
    {
        var info = new DeploymentInfo
        {
            DeviceDeploymentId = "dep-1",
            DownloadAtUtc = Timestamp.FromDateTime(new DateTime(2026, 12, 1, 8, 0, 0, DateTimeKind.Utc)),
            ExecuteAtUtc = Timestamp.FromDateTime(new DateTime(2026, 12, 1, 9, 0, 0, DateTimeKind.Utc)),
            MaxAllowedDownloadTime = Duration.FromTimeSpan(TimeSpan.FromMinutes(30)),
            DeploymentLogLevel = DeploymentLogLevel.Info,
            Packages =
            {
                new DeploymentPackageInfo { PackageId = "p1", DownloadUri = "https://host/p1.deb", Size = 1234, Hash = "ab12", PackageType = PackageType.LINUX_DEB, Version = "1.2.3",
                    InstallerInfo = new InstallerInfo { ProductId = "tool", InstallArguments = "-i", UpgradeArguments = "-u" } },
                new DeploymentPackageInfo { PackageId = "p2", PackageType = PackageType.WINDOWS_MSI, LicenseInfo = new PackageLicenseInfo { Type = PackageLicenseType.NoLicense, PermissionName = "run" } },
            },
        };

        // Both copies are compared with the generated Equals, which compares field by field,
        // including the repeated Packages.
        var fromJson = JsonConvert.DeserializeObject<DeploymentInfo>(JsonConvert.SerializeObject(info, Formatting.Indented));
        var fromBinary = DeploymentInfo.Parser.ParseFrom(info.ToByteArray());

        Assert.Equal(info, fromJson);
        Assert.Equal(info, fromBinary);
        // The package set as WINDOWS_MSI reads back as MsiInstaller, which holds only because both
        // names share one value.
        Assert.Equal(PackageType.MsiInstaller, fromBinary.Packages[1].PackageType);
        Assert.Equal("tool", fromJson!.Packages[0].InstallerInfo.ProductId);
    }
}
