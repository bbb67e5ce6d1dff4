using System.Diagnostics;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using StandInServers;
using StandInServers.DeviceUpdater;
using StandInServers.Fusion;
using StandInServers.Identity;

namespace Privifen.Tests;

/// <summary>
/// The updater client on this machine's files and programs (as root, with the host program
/// stand-ins of stubs/bin first on PATH), talking to the stand-in servers on a test server.
/// </summary>
public sealed class UpdaterClientMachine : IAsyncDisposable
{
    public const string Data = "/var/lib/updaterclient";
    /// <summary>
    /// The directory five levels above the test binaries is taken as the repository root, and
    /// stubs/bin is resolved from it.
    /// </summary>
    private static readonly string Repository = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../.."));

    /// <summary>
    /// Runs once, before the type is first used. Prepending stubs/bin makes its programs shadow
    /// same-named ones for the client and for child processes started by Run, which inherit PATH.
    /// </summary>
    static UpdaterClientMachine() =>
        Environment.SetEnvironmentVariable("PATH", $"{Path.Combine(Repository, "stubs/bin")}:{Environment.GetEnvironmentVariable("PATH")}");

    private UpdaterClientMachine(WebApplication standIn, string standInData, Guid deviceId)
    {
        StandIn = standIn;
        StandInData = standInData;
        DeviceId = deviceId;
    }

    public WebApplication StandIn { get; }

    public string StandInData { get; }

    public Guid DeviceId { get; }

    public IHost Client { get; private set; } = null!;

    public List<HttpRequestMessage> Sent { get; } = new();

    public string Packages => Path.Combine(StandInData, "DeviceUpdater", "packages");

    public string QueuedDeployment => Path.Combine(StandInData, "DeviceUpdater", "deployments", $"{DeviceId}.json");

    public string Reports => Path.Combine(StandInData, "DeviceUpdater", "reports");

    /// <summary>A new device, its config pointing at the stand-ins in their emulator layout.</summary>
    public static async Task<UpdaterClientMachine> StartAsync()
    {
        // Data is created before the config delete because File.Delete throws when the directory
        // is missing, though not when only the file is.
        foreach (var leftover in new[] { "deployment", "packages" }.Select(d => Path.Combine(Data, d)).Where(Directory.Exists))
            Directory.Delete(leftover, true);
        Directory.CreateDirectory(Data);
        File.Delete(Path.Combine(Data, "machineConfig.json"));
        var deviceId = Guid.NewGuid();
        await File.WriteAllTextAsync(UpdaterClientHost.ConfigPath, $"{{\"ClientId\":\"{deviceId}\",\"DeviceUpdaterServiceUri\":\"https://127.0.0.1:8810/\"}}");

        var standInData = Directory.CreateTempSubdirectory().FullName;
        var (authority, _) = Certificates.LoadOrCreate(standInData);
        var builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseTestServer();
        builder.Services.AddIdentityStandIn(standInData).AddDeviceUpdaterStandIn(standInData);
        var standIn = builder.Build();
        standIn.MapDeviceUpdaterStandIn().RequireHost("*:8810");
        standIn.MapFusionStandIn(authority).RequireHost("*:8811");
        standIn.MapIdentityStandIn().RequireHost("*:8812");
        await standIn.StartAsync();

        var machine = new UpdaterClientMachine(standIn, standInData, deviceId);
        await machine.StartClientAsync();
        return machine;
    }

    /// <summary>Starts the client again, as after a stop.</summary>
    public async Task StartClientAsync()
    {
        // A null file system keeps the real disk and the workers. The one-second intervals make
        // deployment checks, deployment status sends and the worker tick quickly, while client
        // status is sent only hourly on its own.
        Client = await UpdaterClientHost.StartAsync(null, new()
        {
            ["ServiceSettings:DeploymentCheckInterval"] = "00:00:01",
            ["ServiceSettings:ClientStatusSendInterval"] = "01:00:00",
            ["ServiceSettings:DeploymentStatusSendInterval"] = "00:00:01",
            ["ServiceSettings:DeploymentWorkerInterval"] = "00:00:01",
        }, services =>
        {
            foreach (var name in new[] { "DeviceUpdaterHttpClient", "IdentityServerHttpClient", "FusionHttpClient" })
                services.AddHttpClient(name)
                    .ConfigurePrimaryHttpMessageHandler(() => StandIn.GetTestServer().CreateHandler())
                    .AddHttpMessageHandler(() => new Recorder(Sent));
        });
    }

    public HttpClient Api() => Client.GetTestClient();

    /// <summary>Builds a package for the stand-in to deploy.</summary>
    public static string Package(string name, string version, string folder, string postinst = "") => Run(Path.Combine(Repository, "stubs/bin/make-standin-deb"), name, version, folder, postinst).Trim();

    /// <summary>
    /// Starts the program directly, not through a shell. Standard output is read to its end before
    /// standard error, and the two are returned joined in that order.
    /// </summary>
    public static string Run(string program, params string[] arguments)
    {
        using var process = Process.Start(new ProcessStartInfo(program, arguments) { RedirectStandardOutput = true, RedirectStandardError = true })!;
        var output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
        process.WaitForExit();
        return output;
    }

    /// <summary>
    /// Polls every 100 ms and fails after 10 checks per second of the limit. With the default 60
    /// seconds that is 600 checks, about a minute plus the time done itself takes.
    /// </summary>
    public static async Task UntilAsync(Func<bool> done, int seconds = 60)
    {
        for (var waited = 0; !done(); waited++)
        {
            Assert.True(waited < seconds * 10, "timed out");
            await Task.Delay(100);
        }
    }

    public async ValueTask DisposeAsync()
    {
        Client.Dispose();
        await StandIn.DisposeAsync();
        Directory.Delete(StandInData, true);
    }

    private sealed class Recorder(List<HttpRequestMessage> sent) : DelegatingHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Locked because several workers' HTTP clients may send at the same time into one
            // List.
            lock (sent)
                sent.Add(request);
            return base.SendAsync(request, cancellationToken);
        }
    }
}

[CollectionDefinition(Name, DisableParallelization = true)]
public sealed class UpdaterClientMachineCollection
{
    public const string Name = "Updater client machine";
}
