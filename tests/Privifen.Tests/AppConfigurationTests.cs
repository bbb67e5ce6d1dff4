using System.Net;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.AzureAppConfiguration;
using Microsoft.Extensions.Logging;
using Privifen.Identity.Configuration.AppConfig;
using Privifen.ServicePlatform.Configuration.AppConfig;
using Privifen.WebPlatform.Configuration.AppConfig;
using StandInServers.AppConfiguration;

namespace Privifen.Tests;

/// <summary>The key selections of Identity.Configuration.AppConfig, WebPlatform.Configuration.AppConfig and ServicePlatform.Configuration.AppConfig through the App Configuration provider, against the App Configuration stand-in.</summary>
public class AppConfigurationTests
{
    private static readonly Dictionary<string, Func<AzureAppConfigurationOptions, AzureAppConfigurationOptions>> Selections = new()
    {
        ["Identity"] = o => o.SelectPrivifenIdentityKeyPrefixes(),
        ["WebPlatform"] = o => o.SelectPrivifenWebPlatformKeyPrefixes(),
        ["ServicePlatform"] = o => o.SelectPrivifenServicePlatformKeyPrefixes(),
    };

    [Theory]
    [InlineData("Identity")]
    [InlineData("WebPlatform")]
    [InlineData("ServicePlatform")]
    public async Task Selection_loads_its_keys_and_the_service_locations_and_reloads_when_its_sentinel_changes(string prefix)
    {
        string keys = Path.GetTempFileName();
        void Keys(string value, string sentinel) => File.WriteAllText(keys, JsonSerializer.Serialize(new Dictionary<string, string>
        {
            [$"{prefix}:Value"] = value, [$"{prefix}:Sentinel"] = sentinel, ["Common:ServiceLocations:FusionBaseUri"] = "https://fusion.test/",
            ["Common:Other"] = "not selected", ["Other:Value"] = "not selected",
        }));
        Keys("first", "1");
        WebApplicationBuilder builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        // Port 0 lets the system pick a free port; once the app has started, store.Urls reports
        // the address actually bound, which becomes the endpoint.
        builder.WebHost.UseKestrel(kestrel => kestrel.Listen(IPAddress.Loopback, 0));
        await using var store = builder.Build();
        store.MapAppConfigurationStandIn(keys);
        await store.StartAsync();
        string endpoint = store.Urls.Single();

        // Set by the options callback below; RefreshAsync relies on that callback having run
        // before it is called.
        IConfigurationRefresher refresher = null!;
        IConfiguration configuration = new ConfigurationBuilder().AddAzureAppConfiguration(o =>
        {
            Selections[prefix](o.Connect($"Endpoint={endpoint};Id=test;Secret={Convert.ToBase64String(new byte[32])}"));
            // Keeps the provider on the one endpoint given, without looking for replica stores.
            o.ReplicaDiscoveryEnabled = false;
            refresher = o.GetRefresher();
        }).Build();
        // Makes the watched keys due now, as an App Configuration change event would.
        Task RefreshAsync()
        {
            refresher.ProcessPushNotification(new PushNotification { ResourceUri = new Uri(endpoint), EventType = "Microsoft.AppConfiguration.KeyValueModified", SyncToken = "test=1;sn=1" }, TimeSpan.Zero);
            return refresher.RefreshAsync();
        }

        // Null values are dropped because AsEnumerable also lists section keys such as
        // "ServiceLocations", which carry no value of their own.
        Assert.Equal(new[] { $"{prefix}:Sentinel=1", $"{prefix}:Value=first", "ServiceLocations:FusionBaseUri=https://fusion.test/" }.Order(),
            configuration.AsEnumerable().Where(kv => kv.Value is not null).Select(kv => $"{kv.Key}={kv.Value}").Order());

        // The value changes but the sentinel stays "1", so the refresh below must keep "first".
        Keys("second", "1");
        await RefreshAsync();

        Assert.Equal("first", configuration[$"{prefix}:Value"]);

        Keys("second", "2");
        await RefreshAsync();

        Assert.Equal("second", configuration[$"{prefix}:Value"]);
        File.Delete(keys);
    }
}
