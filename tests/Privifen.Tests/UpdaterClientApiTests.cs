/*
 * Exercises the updater client's local HTTP API on an in-memory test server. Each test starts a
 * host through UpdaterClientHost with a mock file system holding a config for a fresh client id,
 * and sets feature flags through settings where a test needs them. It then calls endpoints with
 * the test client and compares the answers with what was put in. The help test instead calls
 * Program.Main in-process with console output captured. The class joins the machine collection,
 * whose definition disables parallel runs, so these tests never overlap the machine tests.
 */
using System.Net;
using System.Text;
using Microsoft.AspNetCore.TestHost;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Privifen.DeviceUpdater.Models.ClientStatus;
using Privifen.DeviceUpdater.Models.ClientUpdate;
using Privifen.DeviceUpdater.Models.DeviceDeploymentStatus;

namespace Privifen.Tests;

[Collection(UpdaterClientMachineCollection.Name)]
public class UpdaterClientApiTests
{
    private static StringContent Json(object value) => new(JsonConvert.SerializeObject(value), Encoding.UTF8, "application/json");

    [Fact]
    public async Task Device_id_is_the_client_id_of_the_config_file()
    {
        var clientId = Guid.NewGuid();
        using var host = await UpdaterClientHost.StartAsync(UpdaterClientHost.FileSystem(clientId));

        var deviceId = await host.GetTestClient().GetStringAsync("api/v1/config/deviceId");

        // The endpoint answers with a JSON string, so the expected body is the id wrapped in
        // double quotes.
        Assert.Equal($"\"{clientId}\"", deviceId);
    }

    [Fact]
    public async Task Full_config_is_read_and_rewritten_only_with_the_full_api_flag()
    {
        var clientId = Guid.NewGuid();
        var fileSystem = UpdaterClientHost.FileSystem(clientId);
        // One mock file system serves both hosts. The flagged host reads the same config, and the
        // last assertion can read what the POST wrote. Without FullApi the config route must
        // answer 404.
        using (var closed = await UpdaterClientHost.StartAsync(fileSystem))
            Assert.Equal(HttpStatusCode.NotFound, (await closed.GetTestClient().GetAsync("api/v1/config")).StatusCode);

        using var open = await UpdaterClientHost.StartAsync(fileSystem, new() { ["FeatureManagement:FullApi"] = "true" });
        var client = open.GetTestClient();
        var config = JObject.Parse(await client.GetStringAsync("api/v1/config"));
        var posted = await client.PostAsync("api/v1/config", Json(new { ClientId = clientId, DeviceUpdaterServiceUri = "https://other.test:8443/" }));

        Assert.Equal(clientId.ToString(), (string?)config["clientId"]);
        posted.EnsureSuccessStatusCode();
        // The new service URI has to show up in the file at ConfigPath, which shows the POST
        // rewrote the config on disk.
        Assert.Contains("https://other.test:8443/", fileSystem.File.ReadAllText(UpdaterClientHost.ConfigPath));
    }

    [Fact]
    public async Task Deployment_info_status_and_log_round_trip_through_the_api()
    {
        // Writes info, status and a log line through PUT routes on a host with the TestApi flag
        // set, then reads each one back through the matching GET route.
        using var host = await UpdaterClientHost.StartAsync(UpdaterClientHost.FileSystem(Guid.NewGuid()), new() { ["FeatureManagement:TestApi"] = "true" });
        var client = host.GetTestClient();
        var info = new DeploymentInfo { DeviceDeploymentId = "dep-7", Packages = { new DeploymentPackageInfo { PackageId = "p1", PackageType = PackageType.LINUX_DEB } } };
        var status = new DeploymentStatusInfo { DeviceDeploymentId = "dep-7", Packages = { new PackageDeploymentInfo { PackageId = "p1", DownloadStatus = new PackageStatusInfo { DeviceDeploymentStatus = DeviceDeploymentStatus.Downloading } } } };

        (await client.PutAsync("api/v1/deployment/info", Json(info))).EnsureSuccessStatusCode();
        (await client.PutAsync("api/v1/deployment/status/test", Json(status))).EnsureSuccessStatusCode();
        (await client.PutAsync("api/v1/deployment/log/test", Json("downloading p1"))).EnsureSuccessStatusCode();

        Assert.Equal(info, JsonConvert.DeserializeObject<DeploymentInfo>(await client.GetStringAsync("api/v1/deployment/info")));
        Assert.Equal(status, JsonConvert.DeserializeObject<DeploymentStatusInfo>(await client.GetStringAsync("api/v1/deployment/status")));
        Assert.Contains("downloading p1", await client.GetStringAsync("api/v1/deployment/log"));
    }

    [Fact]
    public async Task About_page_names_the_updater_client_service()
    {
        using var host = await UpdaterClientHost.StartAsync(UpdaterClientHost.FileSystem(Guid.NewGuid()));

        var about = JObject.Parse(await host.GetTestClient().GetStringAsync("api/about"));

        Assert.NotNull(about["componentVersions"]!["Updater Client Service"]);
    }

    [Fact]
    public void Help_prints_the_option_sections_and_exits_0()
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            // Console.Out is swapped for a StringWriter and restored in finally, so a failing
            // assertion cannot leave later tests writing into this buffer.
            Assert.Equal(0, Privifen.UpdaterClient.WebHost.Linux.Program.Main(new[] { "--help" }));
        }
        finally
        {
            Console.SetOut(console);
        }

        Assert.Contains("Usage:", output.ToString());
        // Each of the three configuration section names has to appear, in quotes, in the printed
        // help.
        Assert.All(new[] { "\"ServiceLogging\"", "\"ServiceSettings\"", "\"ServiceLocations\"" }, section => Assert.Contains(section, output.ToString()));
    }
}
