/*
 * Builds and starts a generic host around the updater client's Startup on an ASP.NET Core test
 * server. The caller's settings are added after the SPA root path, so they override it. When a
 * mock file system is given, it is registered as IFileSystem, and every registration implemented
 * by UpdaterClientLifeCycle is removed. A null file system keeps the real disk and those
 * registrations. The services callback runs last, so what it registers can replace anything
 * Startup added.
 */
using System.IO.Abstractions;
using System.IO.Abstractions.TestingHelpers;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Privifen.ServicePlatform.Hosting.Environment;
using Privifen.UpdaterClient.WebHost.Common.BackgroundServices;
using Privifen.UpdaterClient.WebHost.Linux;

namespace Privifen.Tests;

/// <summary>
/// The updater client as Program joins it (its Startup on a test server): with its files in memory
/// and without its workers, or, given no file system, on this machine's files with its workers.
/// </summary>
public static class UpdaterClientHost
{
    public const string ConfigPath = "/var/lib/updaterclient/config.json";

    public static async Task<IHost> StartAsync(MockFileSystem? fileSystem, Dictionary<string, string?>? settings = null, Action<IServiceCollection>? services = null)
    {
        return await new HostBuilder()
            .ConfigureWebHost(web => web
                .UseTestServer()
                .ConfigureAppConfiguration(c => c.AddInMemoryCollection(new Dictionary<string, string?>
                {
                    ["Spa:StaticFiles:RootPath"] = "ClientApp",
                }).AddInMemoryCollection(settings ?? new()))
                .ConfigureServices(s => s.AddSingleton<IWebHostEnvironmentSettings>(new WebHostEnvironmentSettings()))
                .UseStartup<Startup>()
                .ConfigureTestServices(s =>
                {
                    if (fileSystem is not null)
                    {
                        s.AddSingleton<IFileSystem>(fileSystem);
                        // ToList copies the matches first, because removing from the collection
                        // while enumerating it would throw.
                        foreach (var lifeCycle in s.Where(d => d.ImplementationType == typeof(UpdaterClientLifeCycle)).ToList())
                            s.Remove(lifeCycle);
                    }

                    services?.Invoke(s);
                }))
            .StartAsync();
    }

    /// <summary>
    /// Builds a file system holding only the JSON config at ConfigPath. The doubled braces in the
    /// interpolated string yield literal JSON braces.
    /// </summary>
    public static MockFileSystem FileSystem(Guid clientId, string serverUri = "https://updates.test/deviceupdater/") => new(new Dictionary<string, MockFileData>
    {
        [ConfigPath] = new($"{{\"ClientId\":\"{clientId}\",\"DeviceUpdaterServiceUri\":\"{serverUri}\"}}"),
    });
}
