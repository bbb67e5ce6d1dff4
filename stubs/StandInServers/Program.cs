// Stands in for the outside servers the program talks to, on 127.0.0.1 only, over HTTPS with
// certificates from one certificate authority made for the run (Certificates.cs). Each server
// listens on its own port and maps its endpoints for that port only:
//   8810  the device updater server (DeviceUpdater/)
//   8811  the Fusion server (Fusion/)
//   8812  the identity server (Identity/)
//   8813  the App Configuration store (AppConfiguration/), over plain HTTP
using System.Net;
using Privifen.ServicePlatform.Utility.FileSystem;
using StandInServers;
using StandInServers.AppConfiguration;
using StandInServers.DeviceUpdater;
using StandInServers.Fusion;
using StandInServers.Identity;

string dataFolder = Path.Combine(ServicePaths.PrivifenProgramDataFolderPath, "StandInServers");
(var authority, var serverCertificate) = Certificates.LoadOrCreate(dataFolder);
Certificates.InstallAuthority(authority, ServicePaths.PrivifenProgramDataFolderPath);

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.ConfigureKestrel(kestrel =>
{
    kestrel.Listen(IPAddress.Loopback, 8810, listen => listen.UseHttps(serverCertificate));
    kestrel.Listen(IPAddress.Loopback, 8811, listen => listen.UseHttps(serverCertificate));
    kestrel.Listen(IPAddress.Loopback, 8812, listen => listen.UseHttps(serverCertificate));
    kestrel.Listen(IPAddress.Loopback, 8813);
});
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
builder.Services.AddIdentityStandIn(dataFolder);
builder.Services.AddDeviceUpdaterStandIn(dataFolder);

var app = builder.Build();
app.MapDeviceUpdaterStandIn().RequireHost("*:8810");
app.MapFusionStandIn(authority).RequireHost("*:8811");
app.MapIdentityStandIn().RequireHost("*:8812");
app.MapAppConfigurationStandIn(AppConfigurationStandIn.KeysFile(dataFolder)).RequireHost("*:8813");
app.Run();
