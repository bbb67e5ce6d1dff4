/*
 * Checks the client's rules one at a time. Deployment data is persisted on a mock file system, and
 * status transitions decide when download and execute work is due. A host on in-memory files
 * serves the package lookup, the command runner and the download service. Data builds a
 * DeploymentDataService over fixed paths under /data/deployment, so a second instance on the same
 * file system reads what the first one wrote.
 */
using System.IO.Abstractions.TestingHelpers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Privifen.DeviceUpdater.Models.ClientStatus;
using Privifen.DeviceUpdater.Models.ClientUpdate;
using Privifen.DeviceUpdater.Models.DeviceDeploymentStatus;
using Privifen.UpdaterClient.Helpers;
using Privifen.UpdaterClient.Services.DeploymentData;
using Privifen.UpdaterClient.Services.Download;
using Privifen.UpdaterClient.Services.LocalSystem.CommandLineServices;
using Privifen.UpdaterClient.Services.LocalSystem.SystemProgramsServices;
using Privifen.UpdaterClient.Worker.Logging;

namespace Privifen.Tests;

public class UpdaterClientRulesTests
{
    private static DeploymentDataService Data(MockFileSystem fileSystem) =>
        new(NullLogger<DeploymentDataService>.Instance, fileSystem, "/data/deployment/info", "/data/deployment/status", "/data/deployment/log");

    [Fact]
    public async Task Deployment_data_is_kept_in_the_paths_it_is_given()
    {
        var fileSystem = new MockFileSystem();
        var info = new DeploymentInfo { DeviceDeploymentId = "dep-1", Packages = { new DeploymentPackageInfo { PackageId = "p1" } } };
        var status = new DeploymentStatusInfo { DeviceDeploymentId = "dep-1", DeviceId = "device" };
        var data = Data(fileSystem);

        await data.SetDeploymentInfoAsync(info, default);
        await data.SetDeploymentStatusAsync(status, default);
        await data.SetDeploymentLogAsync("started", default);
        var reread = Data(fileSystem);

        // Exactly three files must exist, one per given path. Order sorts them so the check does
        // not depend on write order.
        Assert.Equal(new[] { "/data/deployment/info", "/data/deployment/log", "/data/deployment/status" }, fileSystem.AllFiles.Order());
        Assert.Equal(info, await reread.GetDeploymentInfoAsync(default));
        Assert.Equal(status, await reread.GetDeploymentStatusAsync(default));
        Assert.Equal("started", await reread.GetDeploymentLogAsync(default));
    }

    [Fact]
    public void A_new_package_needs_download_then_execute_work_and_completes_when_both_phases_end()
    {
        // The logger writes into a data service on its own throwaway file system; only status is
        // checked here.
        var logger = new DeploymentLogger(NullLogger.Instance, Data(new MockFileSystem()));
        var status = new DeploymentStatusInfo();
        var past = DateTime.UtcNow.AddMinutes(-1);
        void Download(DeviceDeploymentStatus s) => DeploymentStatusHelper.UpdatePackageDownloadStatus(logger, status, "p1", "tool", s);
        void Execute(DeviceDeploymentStatus s) => DeploymentStatusHelper.UpdatePackageExecuteStatus(logger, status, "p1", "tool", s);

        // With both phases NotStarted, download work is due at a time a minute past but not a
        // minute ahead. Execute work waits until the download completes.
        Download(DeviceDeploymentStatus.NotStarted);
        Execute(DeviceDeploymentStatus.NotStarted);
        Assert.True(DeploymentStatusHelper.DownloadWorkNeeded(status, past));
        Assert.False(DeploymentStatusHelper.DownloadWorkNeeded(status, DateTime.UtcNow.AddMinutes(1)));
        Assert.False(DeploymentStatusHelper.ExecuteWorkNeeded(status, past));
        Assert.False(DeploymentStatusHelper.DeploymentComplete(status));

        Download(DeviceDeploymentStatus.Complete);
        Assert.False(DeploymentStatusHelper.DownloadWorkNeeded(status, past));
        Assert.True(DeploymentStatusHelper.ExecuteWorkNeeded(status, past));

        // Executing still needs execute work and does not complete the deployment. Only Completed
        // ends both and leaves a Duration on the execute status.
        Execute(DeviceDeploymentStatus.Executing);
        Assert.True(DeploymentStatusHelper.ExecuteWorkNeeded(status, past));
        Assert.False(DeploymentStatusHelper.DeploymentComplete(status));

        Execute(DeviceDeploymentStatus.Completed);
        Assert.False(DeploymentStatusHelper.ExecuteWorkNeeded(status, past));
        Assert.True(DeploymentStatusHelper.DeploymentComplete(status));
        Assert.NotNull(status.Packages.Single().ExecuteStatus.Duration);
    }

    [Fact]
    public async Task Local_system_services_find_a_package_once_and_read_a_full_error_stream()
    {
        var fileSystem = UpdaterClientHost.FileSystem(Guid.NewGuid());
        // The dpkg status file lists privifen-tool at version 1.2.3 once, and the lookup must
        // return exactly that one entry.
        fileSystem.AddFile("/var/lib/dpkg/status", new MockFileData("Package: privifen-tool\nStatus: install ok installed\nMaintainer: Privifen <tool@localhost>\nVersion: 1.2.3\n"));
        using var host = await UpdaterClientHost.StartAsync(fileSystem);

        var found = host.Services.GetRequiredService<ISystemProgramsService>().GetInstalledProgramInfosByProductId("privifen-tool", null!);
        // The shell writes 200000 bytes to standard error before echoing to standard output. All
        // of it must come back, and the 20-second WaitAsync turns a hang into a test failure.
        var command = await host.Services.GetRequiredService<ICommandLineService>().RunCommandAsync("head -c 200000 /dev/zero >&2; echo done", default).WaitAsync(TimeSpan.FromSeconds(20));

        Assert.Equal("1.2.3", Assert.Single(found).Version);
        Assert.Equal("done\n", command.StandardOutput);
        Assert.Equal(200000, command.StandardError.Length);
    }

    [Fact]
    public async Task A_cancelled_download_is_not_reported_as_done()
    {
        using var host = await UpdaterClientHost.StartAsync(UpdaterClientHost.FileSystem(Guid.NewGuid()));
        var package = new DeploymentPackageInfo { PackageId = "p1", Size = 10, InstallerInfo = new() };

        // With a token that is already cancelled, the download must return false.
        Assert.False(await host.Services.GetRequiredService<IDownloadService>().DownloadPackageAsync(package, new CancellationToken(true)));
    }
}
