using System.Net;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Privifen.DeviceUpdater.Models.ClientStatus;
using Privifen.DeviceUpdater.Models.DeviceDeploymentStatus;
using Privifen.UpdaterClient.Services.LocalSystem.SystemProgramsServices;
using Privifen.UpdaterClient.WebHost.Linux.StartupTasks;
using StandInServers.Identity;

namespace Privifen.Tests;

/// <summary>The updater client's server jobs against the stand-in servers.</summary>
[Collection(UpdaterClientMachineCollection.Name)]
public class UpdaterClientServerTests
{
    /// <summary>
    /// Single throws unless exactly one status report exists, so every caller also checks that
    /// count.
    /// </summary>
    private static DeploymentStatusInfo Report(UpdaterClientMachine machine) =>
        JsonConvert.DeserializeObject<DeploymentStatusInfo>(File.ReadAllText(Directory.GetFiles(machine.Reports, "*.status.json").Single()))!;

    private static int TokenRequests(UpdaterClientMachine machine) => machine.Sent.Count(r => r.RequestUri!.AbsolutePath == "/connect/token");

    [Fact]
    public async Task Status_reaches_the_server_with_its_token_reused_and_the_timestamp_moves()
    {
        await using var machine = await UpdaterClientMachine.StartAsync();
        var api = machine.Api();
        // Read before any manual send; after the sends the timestamp must differ.
        var before = await api.GetStringAsync("api/v1/status/timestamp");

        (await api.PostAsync("api/v1/status", null)).EnsureSuccessStatusCode();
        // Workers starting at the same moment may each fetch a token; after that, it is reused.
        var tokens = TokenRequests(machine);
        (await api.PostAsync("api/v1/status", null)).EnsureSuccessStatusCode();

        var kept = JObject.Parse(File.ReadAllText(Path.Combine(machine.Reports, $"{machine.DeviceId}.client.json")));
        var local = JObject.Parse(await api.GetStringAsync("api/v1/status"));
        Assert.Equal(machine.DeviceId.ToString(), (string?)kept["DeviceId"]);
        Assert.Equal("Linux", (string?)kept["OsInfo"]!["Platform"]);
        Assert.Equal((string?)kept["OsInfo"]!["KernelVersion"], (string?)local["osInfo"]!["kernelVersion"]);
        Assert.NotEqual(before, await api.GetStringAsync("api/v1/status/timestamp"));
        Assert.Equal(tokens, TokenRequests(machine));
    }

    [Fact]
    public async Task A_requested_deployment_is_downloaded_by_range_installed_reported_and_cleared()
    {
        await using var machine = await UpdaterClientMachine.StartAsync();
        var package = UpdaterClientMachine.Package("privifen-test-hello", "1.0.0", machine.Packages);
        var oversized = UpdaterClientMachine.Package("privifen-test-oversized", "1.0.0", machine.Packages);
        Directory.CreateDirectory(Path.Combine(UpdaterClientMachine.Data, "packages"));
        File.WriteAllBytes(Path.Combine(UpdaterClientMachine.Data, "packages", Path.GetFileName(package)), File.ReadAllBytes(package)[..100]);
        // A leftover larger than the package is downloaded again from the start.
        File.WriteAllBytes(Path.Combine(UpdaterClientMachine.Data, "packages", Path.GetFileName(oversized)), [.. File.ReadAllBytes(oversized), .. new byte[100]]);
        var api = machine.Api();
        try
        {
            (await api.PostAsync("api/v1/deployment", null)).EnsureSuccessStatusCode();
            // Sent straight after the first, this second request must answer 500.
            var second = await api.PostAsync("api/v1/deployment", null);
            await UpdaterClientMachine.UntilAsync(() => !File.Exists(machine.QueuedDeployment));
            await UpdaterClientMachine.UntilAsync(() => api.GetAsync("api/v1/deployment/info").Result.StatusCode == HttpStatusCode.NoContent);

            Assert.Equal(HttpStatusCode.InternalServerError, second.StatusCode);
            // A request whose Range starts at byte 100, the length of the partial file, shows that
            // the download resumed rather than restarted.
            Assert.Contains(machine.Sent, r => r.Headers.Range?.Ranges.Single().From == 100);
            Assert.Equal(2, Report(machine).Packages.Count);
            // Both packages must report DownloadComplete and Completed and be installed by dpkg,
            // and the client's packages folder must end empty.
            foreach (var reported in Report(machine).Packages)
            {
                Assert.Equal(DeviceDeploymentStatus.DownloadComplete, reported.DownloadStatus.DeviceDeploymentStatus);
                Assert.Equal(DeviceDeploymentStatus.Completed, reported.ExecuteStatus.DeviceDeploymentStatus);
            }
            Assert.Contains("install ok installed", UpdaterClientMachine.Run("dpkg", "-s", "privifen-test-hello"));
            Assert.Contains("install ok installed", UpdaterClientMachine.Run("dpkg", "-s", "privifen-test-oversized"));
            Assert.Empty(Directory.GetFiles(Path.Combine(UpdaterClientMachine.Data, "packages")));
        }
        finally
        {
            // Run does not check exit codes, so this removal never fails the test even when a
            // package is absent.
            UpdaterClientMachine.Run("dpkg", "-r", "privifen-test-hello", "privifen-test-oversized");
        }
    }

    [Fact]
    public async Task A_package_whose_hash_does_not_match_fails_and_is_not_installed()
    {
        await using var machine = await UpdaterClientMachine.StartAsync();
        var package = UpdaterClientMachine.Package("privifen-test-broken", "1.0.0", machine.Packages);
        var api = machine.Api();
        machine.StandIn.Services.GetRequiredService<StandInServers.DeviceUpdater.DeviceUpdaterStore>().Queue(machine.DeviceId.ToString(), "https://127.0.0.1:8810/");
        File.AppendAllText(package, "changed after it was queued");

        (await api.PostAsync("api/v1/deployment/updates", null)).EnsureSuccessStatusCode();
        await UpdaterClientMachine.UntilAsync(() => !File.Exists(machine.QueuedDeployment));

        var reported = Report(machine).Packages.Single();
        Assert.Equal(DeviceDeploymentStatus.Failed, reported.DownloadStatus.DeviceDeploymentStatus);
        Assert.Equal(DeviceDeploymentStatus.Skipped, reported.ExecuteStatus.DeviceDeploymentStatus);
        Assert.DoesNotContain("install ok installed", UpdaterClientMachine.Run("dpkg", "-s", "privifen-test-broken"));
    }

    [Fact]
    public async Task A_queued_deployment_is_kept_locally_until_the_server_withdraws_it()
    {
        await using var machine = await UpdaterClientMachine.StartAsync();
        UpdaterClientMachine.Package("privifen-test-later", "1.0.0", machine.Packages);
        machine.StandIn.Services.GetRequiredService<StandInServers.DeviceUpdater.DeviceUpdaterStore>().Queue(machine.DeviceId.ToString(), "https://127.0.0.1:8810/");
        // The queued file is edited so its download and execute times lie a day ahead, each
        // written as Seconds and Nanos.
        var queued = JObject.Parse(File.ReadAllText(machine.QueuedDeployment));
        queued["DownloadAtUtc"] = queued["ExecuteAtUtc"] = JObject.FromObject(new { Seconds = DateTimeOffset.UtcNow.AddDays(1).ToUnixTimeSeconds(), Nanos = 0 });
        File.WriteAllText(machine.QueuedDeployment, queued.ToString());
        var api = machine.Api();
        try
        {
            (await api.PostAsync("api/v1/deployment/updates", null)).EnsureSuccessStatusCode();
            // The client takes the deployment into local info without running it, and its status
            // route starts answering 200.
            var local = JObject.Parse(await api.GetStringAsync("api/v1/deployment/info"));
            await UpdaterClientMachine.UntilAsync(() => api.GetAsync("api/v1/deployment/status").Result.StatusCode == HttpStatusCode.OK);
            // Deleting the queued file withdraws the deployment, and the client must then drop its
            // local info, answering 204.
            File.Delete(machine.QueuedDeployment);
            await UpdaterClientMachine.UntilAsync(() => api.GetAsync("api/v1/deployment/info").Result.StatusCode == HttpStatusCode.NoContent);

            // A deployment queued after the withdrawal is carried out to the end.
            (await api.PostAsync("api/v1/deployment", null)).EnsureSuccessStatusCode();
            // The deployment queued after the withdrawal runs to the end: the package is
            // installed, and a PUT to status/deployment appears among the sent requests.
            await UpdaterClientMachine.UntilAsync(() => !File.Exists(machine.QueuedDeployment));

            Assert.Equal((string?)queued["DeviceDeploymentId"], (string?)local["deviceDeploymentId"]);
            Assert.Contains(machine.Sent, r => r.Method == HttpMethod.Put && r.RequestUri!.AbsolutePath.EndsWith("status/deployment"));
            Assert.Contains("install ok installed", UpdaterClientMachine.Run("dpkg", "-s", "privifen-test-later"));
        }
        finally
        {
            UpdaterClientMachine.Run("dpkg", "-r", "privifen-test-later");
        }
    }

    [Fact]
    public async Task Products_list_the_server_packages_against_the_installed_ones()
    {
        await using var machine = await UpdaterClientMachine.StartAsync();
        UpdaterClientMachine.Package("privifen-test-listed", "2.0.0", machine.Packages);
        var api = machine.Api();

        var listed = JArray.Parse(await api.GetStringAsync("api/v1/products?productId=privifen-test-listed")).Single();
        var unknown = JArray.Parse(await api.GetStringAsync("api/v1/products?productId=no-such-product"));

        Assert.Equal("2.0.0", (string?)listed["availableVersion"]);
        Assert.Equal("", (string?)listed["installedVersion"]);
        Assert.Empty(unknown);
    }

    [Fact]
    public async Task Self_update_schedules_the_install_stops_the_service_and_the_next_start_removes_the_schedule()
    {
        await using var machine = await UpdaterClientMachine.StartAsync();
        // A package named updaterclient makes this a self-update. The test waits for
        // ApplicationStopping, stops the host, and then reads the status file from the client's
        // data folder along with the crontab.
        UpdaterClientMachine.Package("updaterclient", "9.9.9", machine.Packages);
        var stopped = machine.Client.Services.GetRequiredService<IHostApplicationLifetime>().ApplicationStopping;

        (await machine.Api().PostAsync("api/v1/deployment", null)).EnsureSuccessStatusCode();
        await UpdaterClientMachine.UntilAsync(() => stopped.IsCancellationRequested);
        await machine.Client.StopAsync();
        var status = JsonConvert.DeserializeObject<DeploymentStatusInfo>(File.ReadAllText(Path.Combine(UpdaterClientMachine.Data, "deployment", "status")))!;
        var scheduled = UpdaterClientMachine.Run("crontab", "-l");
        // SelfUpdateCleanup is run directly in place of the next start, and afterwards the crontab
        // must no longer mention updaterclient.
        await new SelfUpdateCleanup(NullLogger<SelfUpdateCleanup>.Instance).RunAsync(default);

        Assert.Equal(DeviceDeploymentStatus.Rebooting, status.Packages.Single().ExecuteStatus.DeviceDeploymentStatus);
        // The scheduled command installs the package from the client's packages folder, named as
        // name_version_all.deb.
        Assert.Contains("sudo dpkg -i /var/lib/updaterclient/packages/updaterclient_9.9.9_all.deb", scheduled);
        Assert.DoesNotContain("updaterclient", UpdaterClientMachine.Run("crontab", "-l"));
    }

    [Fact]
    public async Task A_cancelled_install_stops_the_installer_it_may_kill()
    {
        // The package's postinst sleeps 47 seconds, which outlasts the 3-second token. The unusual
        // duration lets ps pick out exactly this process once cancellation has thrown.
        var package = UpdaterClientMachine.Package("privifen-test-slow", "1.0.0", Directory.CreateTempSubdirectory().FullName, "sleep 47");
        using var host = await UpdaterClientHost.StartAsync(UpdaterClientHost.FileSystem(Guid.NewGuid()));
        using var cancel = new CancellationTokenSource(TimeSpan.FromSeconds(3));
        try
        {
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => host.Services.GetRequiredService<ISystemProgramsService>().RunProgramAsync(package, "", true, false, cancel.Token, null!));
            Assert.DoesNotContain("sleep 47", UpdaterClientMachine.Run("ps", "-eo", "args"));
        }
        finally
        {
            // Purges in case installation got far enough to register the package.
            UpdaterClientMachine.Run("dpkg", "--purge", "privifen-test-slow");
        }
    }

    [Fact]
    public async Task A_wrong_machine_password_surfaces_as_forbidden()
    {
        await using var machine = await UpdaterClientMachine.StartAsync();
        machine.StandIn.Services.GetRequiredService<IdentityStore>().Passwords[machine.DeviceId.ToString()] = "someone else's";

        var response = await machine.Api().PostAsync("api/v1/status", null);

        Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        Assert.Contains("[403]", await response.Content.ReadAsStringAsync());
    }
}
