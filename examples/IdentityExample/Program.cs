// An app using the identity libraries as a caller would, against the identity server on
// 127.0.0.1:8812 (the stand-in: dotnet run --project stubs/StandInServers). Identity.AppRegistration registers it; Identity.Authentication
// accepts bearer tokens for it, upgrading version 1 tokens; Identity.Communication calls with its client credentials
// token and in the caller's name by token exchange; WebPlatform.ServiceProxy proxies two routes. The upstream is its
// own /upstream endpoint on 127.0.0.1. It makes its requests at start, prints what came back and
// exits with 0 when all succeeded.
using System.Security.Claims;
using IdentityModel.Client;
using Privifen.Identity.AppRegistration.Abstractions;
using Privifen.Identity.AppRegistration.Extensions;
using Privifen.Identity.Authentication.Extensions;
using Privifen.Identity.Communication.Authentication;
using Privifen.Identity.Communication.Certificates;
using Privifen.WebPlatform.ServiceProxy;

const string AppId = "identity-example";
const string AppSecret = "identity-example-secret";
const string Self = "http://127.0.0.1:5080/";
const string Upstream = Self + "upstream/";

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseUrls(Self);
builder.Logging.SetMinimumLevel(LogLevel.Warning);

// 012: register this app, with the registration secret the identity server gave.
builder.Services.AddIdentityApplicationRegistration((o, _) =>
{
    o.RegistrationSecret = "stand-in-registration-secret";
    o.App = new() { NameIdentifier = AppId, Secret = AppSecret, DisplayName = "Identity example", Description = "Calls the identity libraries.", PrimaryBaseUri = Self, UserId = Guid.Parse("5b0b5c9e-3c1f-4d6a-9b8e-2f7d4a1c6e03") };
});

// 002: bearer tokens for this app, a version 1 token upgraded by token exchange. The bearer scheme
// saves the caller's (upgraded) token, which the calls made in the caller's name send on.
builder.Services.AddObdeniaAuthentication((o, _) => { o.AppId = AppId; o.AppSecret = AppSecret; })
    .AddObdeniaJwtBearer("Bearer");
builder.Services.AddAuthorization();

// 014: a client sending this app's own token, and one sending the caller's token exchanged for the
// resource that discovery finds for the address.
IIdentityCommunicationBuilder communication = builder.Services.AddObdeniaCommunication((o, _) =>
{
    o.Authentication.AppId = AppId;
    o.Authentication.AppSecret = AppSecret;
});
communication.AddObdeniaHttpClient("as-app", (o, _) =>
{
    o.AuthType = IdentityCommunicationAuthType.ClientCredentialsToken;
    o.Resource = AppId;
    o.ConfigureClient = client => client.BaseAddress = new Uri(Upstream);
});
communication.AddObdeniaHttpClient("as-caller", (o, _) =>
{
    o.AuthType = IdentityCommunicationAuthType.UserToken;
    o.ConfigureClient = client => client.BaseAddress = new Uri(Upstream);
});

// 007: /permissions/** and /reports/** go to the upstream with the caller's token exchanged.
builder.Services.AddReverseProxy().AddServiceProxyCore()
    .AddPermissions((o, _) => o.Destination = Upstream)
    .AddServiceProxy("Reports", (o, _) => o.Destination = Upstream);

var app = builder.Build();
app.MapGet("/upstream/{**path}", (string? path, ClaimsPrincipal user) =>
    $"/{path} got a token for sub {user.FindFirstValue("sub") ?? user.FindFirstValue("client_sub")}, client_id {user.FindFirstValue("client_id")}, ver {user.FindFirstValue("ver")}, act {user.FindFirstValue("act") ?? "none"}")
    .RequireAuthorization();
app.MapGet("/as-caller", (IHttpClientFactory clients) => clients.CreateClient("as-caller").GetStringAsync("me"))
    .RequireAuthorization();
app.MapReverseProxy();
await app.StartAsync();

var registration = await app.Services.GetRequiredService<IIdentityAppRegistrant>().RegisterAsync(CancellationToken.None);
Console.WriteLine(registration.Succeeded
    ? $"Identity.AppRegistration registered {registration.Value.NameIdentifier} at {registration.Value.PrimaryBaseUri}"
    : $"Identity.AppRegistration registration FAILED: {registration.Error.Message}");

// The caller: a device with a version 1 token from the password grant the updater client uses.
using var identityServer = new HttpClient(new SocketsHttpHandler().ConfigureCertificateValidation());
TokenResponse device = await identityServer.RequestPasswordTokenAsync(new PasswordTokenRequest
{
    Address = "https://127.0.0.1:8812/connect/token",
    ClientId = "fusion.client",
    ClientSecret = "secret",
    UserName = "example-device",
    Password = "example-device-password",
    Scope = "openid",
});
using var caller = new HttpClient { BaseAddress = new Uri(Self) };
caller.SetBearerToken(device.AccessToken ?? "");

bool succeeded = registration.Succeeded && !device.IsError;
var factory = app.Services.GetRequiredService<IHttpClientFactory>();
await Show("Identity.Communication client credentials token", () => factory.CreateClient("as-app").GetStringAsync("whoami"));
await Show("Identity.Authentication V1 token upgraded, Identity.Communication caller's token exchanged", () => caller.GetStringAsync("as-caller"));
await Show("WebPlatform.ServiceProxy Permissions proxy", () => caller.GetStringAsync("permissions/check"));
await Show("WebPlatform.ServiceProxy Reports proxy", () => caller.GetStringAsync("reports/daily"));

await app.StopAsync();
return succeeded ? 0 : 1;

async Task Show(string job, Func<Task<string>> request)
{
    try
    {
        Console.WriteLine($"{job}: upstream {await request()}");
    }
    catch (HttpRequestException e)
    {
        succeeded = false;
        Console.WriteLine($"{job}: FAILED {e.Message}");
    }
}

