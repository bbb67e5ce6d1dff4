/*
 * Starts an in-memory test server that hosts the about page API controller. The test assembly is
 * registered under the name "Tests", and a resolver reports a fixed version for "Web App". The
 * test then reads api/about and checks that both names appear under componentVersions. The
 * resolver's fixed version is compared exactly. The assembly's version is only checked to be
 * non-empty, so it holds whatever version the test build carries.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Privifen.WebPlatform.AboutPage.Abstractions;
using Privifen.WebPlatform.AboutPage.v1_0.Controllers;

namespace Privifen.Tests;

public class AboutPageTests
{
    public sealed class WebAppResolver : IVersionResolver
    {
        public string ComponentName => "Web App";
        public Task<string> ResolveVersionAsync(CancellationToken token) => Task.FromResult("7.1.0");
    }

    [Fact]
    public async Task About_page_lists_every_component_version()
    {
        using var host = await new HostBuilder()
            .ConfigureWebHost(web => web.UseTestServer()
                .ConfigureServices(services =>
                {
                    services.AddControllers().AddApplicationPart(typeof(AboutPageApiController).Assembly);
                    // Lets a request that names no API version, such as the plain api/about below,
                    // be served as the default version.
                    services.AddApiVersioning(o => o.AssumeDefaultVersionWhenUnspecified = true);
                    services.AddMemoryCache();
                    services.AddAboutPage().AddAssembly(typeof(AboutPageTests).Assembly, "Tests").AddVersionResolver<WebAppResolver>();
                })
                .Configure(app => app.UseRouting().UseEndpoints(e => e.MapControllers())))
            .StartAsync();

        var json = await host.GetTestClient().GetStringAsync("api/about");

        var versions = JsonDocument.Parse(json).RootElement.GetProperty("componentVersions");
        Assert.Equal("7.1.0", versions.GetProperty("Web App").GetString());
        Assert.False(string.IsNullOrEmpty(versions.GetProperty("Tests").GetString()));
    }
}
