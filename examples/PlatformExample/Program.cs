// An app using App Configuration selection, the cookie sign-in, claims extensions and the Atom
// helpers as a caller would, against the stand-ins (dotnet run --project stubs/StandInServers):
// App Configuration on 127.0.0.1:8813, the identity server on 8812, Fusion on 8811. Identity.Configuration.AppConfig, WebPlatform.Configuration.AppConfig and
// ServicePlatform.Configuration.AppConfig load their keys and reload them when their sentinel changes; Identity.Authentication signs a browser in and out
// by the cookie flow, the user's claims extended by the caller's own extender in one app and from
// the user's Fusion entry in another (an app has one extender); ServicePlatform.Http works on a Fusion collection.
// It prints what came back and exits with 0 when all succeeded.
using System.Net;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Configuration.AzureAppConfiguration;
using Privifen.Fusion;
using Privifen.Identity.AppRegistration.Abstractions;
using Privifen.Identity.AppRegistration.Extensions;
using Privifen.Identity.Authentication.ClaimsExtensions.Fusion.Extensions;
using Privifen.Identity.Authentication.Extensions;
using Privifen.Identity.Authentication.Models;
using Privifen.Identity.Communication.Authentication;
using Privifen.Identity.Configuration.AppConfig;
using Privifen.ServicePlatform.Configuration.AppConfig;
using Privifen.ServicePlatform.Http;
using Privifen.ServicePlatform.Utility.FileSystem;
using Privifen.WebPlatform.Configuration.AppConfig;

const string AppId = "platform-example";
const string AppSecret = "platform-example-secret";
const string AppConfiguration = "http://127.0.0.1:8813";
XNamespace atom = "http://www.w3.org/2005/Atom";
bool succeeded = true;

// Identity.Configuration.AppConfig, WebPlatform.Configuration.AppConfig, 011: each selection loads <Prefix>:* and Common:ServiceLocations:* (as ServiceLocations:*)
// and reloads them when <Prefix>:Sentinel changes, here made due at once as by a change event.
string keysFile = Path.Combine(ServicePaths.PrivifenProgramDataFolderPath, "StandInServers", "AppConfiguration", "keys.json");
string keptKeys = File.ReadAllText(keysFile);
IConfiguration identityConfiguration = null!;
foreach ((string part, string prefix, Func<AzureAppConfigurationOptions, AzureAppConfigurationOptions> select) in new (string, string, Func<AzureAppConfigurationOptions, AzureAppConfigurationOptions>)[]
{
    ("Identity.Configuration.AppConfig", "Identity", o => o.SelectPrivifenIdentityKeyPrefixes()),
    ("WebPlatform.Configuration.AppConfig", "WebPlatform", o => o.SelectPrivifenWebPlatformKeyPrefixes()),
    ("ServicePlatform.Configuration.AppConfig", "ServicePlatform", o => o.SelectPrivifenServicePlatformKeyPrefixes()),
})
{
    IConfigurationRefresher refresher = null!;
    IConfiguration configuration = new ConfigurationBuilder().AddAzureAppConfiguration(o =>
    {
        select(o.Connect($"Endpoint={AppConfiguration};Id=example;Secret={Convert.ToBase64String("stand-in"u8)}"));
        o.ReplicaDiscoveryEnabled = false;
        refresher = o.GetRefresher();
    }).Build();
    Console.WriteLine($"{part} {prefix} loaded: {string.Join(", ", configuration.AsEnumerable().Where(kv => kv.Value is not null).Select(kv => $"{kv.Key}={kv.Value}"))}");

    var keys = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(keysFile))!;
    keys[$"{prefix}:Example"] = $"changed at {DateTime.Now:T}";
    keys[$"{prefix}:Sentinel"] = Guid.NewGuid().ToString();
    File.WriteAllText(keysFile, JsonSerializer.Serialize(keys));
    refresher.ProcessPushNotification(new PushNotification { ResourceUri = new Uri(AppConfiguration), EventType = "Microsoft.AppConfiguration.KeyValueModified", SyncToken = "example=1;sn=1" }, TimeSpan.Zero);
    await refresher.RefreshAsync();
    Console.WriteLine($"{part} {prefix} after its sentinel changed: {prefix}:Example={configuration[$"{prefix}:Example"]}");
    succeeded &= configuration[$"{prefix}:Example"] == keys[$"{prefix}:Example"] && configuration["ServiceLocations:FusionBaseUri"] is not null;
    identityConfiguration ??= configuration;
}

File.WriteAllText(keysFile, keptKeys);

// The apps serve HTTPS (the sign-in cookies are Secure) with a certificate of their own, which the
// browser below trusts beside the Fusion certificate authority the stand-ins are trusted by.
using ECDsa key = ECDsa.Create();
using X509Certificate2 madeCertificate = new CertificateRequest("CN=127.0.0.1", key, HashAlgorithmName.SHA256).CreateSelfSigned(DateTimeOffset.Now.AddMinutes(-5), DateTimeOffset.Now.AddHours(1));
using X509Certificate2 certificate = X509CertificateLoader.LoadPkcs12(madeCertificate.Export(X509ContentType.Pkcs12), null);
var browserHandler = new SocketsHttpHandler { CookieContainer = new CookieContainer() };
browserHandler.SslOptions.RemoteCertificateValidationCallback = (sender, presented, chain, errors)
    => presented?.GetCertHashString() == certificate.GetCertHashString() || FusionCertificateValidation.ServerCertificateValidationCallback(sender, presented, chain, errors);
using var browser = new HttpClient(browserHandler);
browser.DefaultRequestHeaders.UserAgent.ParseAdd("Mozilla/5.0");

// 002: the caller's own extender, then the Fusion user's claims.
await using (var app = await StartAsync(5081, authentication => authentication.AddClaimsExtensions<GreetingExtender>()))
{
    await Show("Identity.Authentication cookie sign-in with AddClaimsExtensions<GreetingExtender>", () => SignInAsync("https://127.0.0.1:5081/", "name", "greeting"));
    await Show("Identity.Authentication cookie sign-out at the identity server", async () => Check(await browser.GetStringAsync("https://127.0.0.1:5081/sign-out"), "signed out"));
}

await using (var app = await StartAsync(5082, authentication => authentication.AddFusionUserClaimsExtensions()))
{
    await Show("Identity.Authentication cookie sign-in with AddFusionUserClaimsExtensions", () => SignInAsync("https://127.0.0.1:5082/", "username", "first_name", "last_name", "home_org_id", "home_org_name", "user_group_id"));

    // 010: a collection of Fusion, with the app's own token for the Fusion resource.
    HttpClient fusion = app.Services.GetRequiredService<IHttpClientFactory>().CreateClient("fusion");
    string collection = $"example-{Guid.NewGuid():N}";
    var mediaId = Guid.NewGuid();
    XDocument Entry(string title) => new(new XElement(atom + "entry", new XElement(atom + "title", title)));
    string Title(XDocument? entry) => entry?.Root?.Element(atom + "title")?.Value ?? "none";
    XDocument posted = null!;
    await Show("ServicePlatform.Http post entry", async () => Check(Title(posted = await fusion.PostEntryAsXDocumentAsync(Entry("a note"), collection)), "a note"));
    await Show("ServicePlatform.Http post entry with media", async () => Check(Title(await fusion.PostEntryAsXDocumentAsync(Entry("a note with media"), new MemoryStream("media of the note"u8.ToArray()), "text/plain", collection)), "a note with media"));
    await Show("ServicePlatform.Http post media", async () => Check(Title(await fusion.PostEntryAsXDocumentAsync(new MemoryStream("media alone"u8.ToArray()), "text/plain", collection, mediaId.ToString(), "media alone")), "media alone"));
    await Show("ServicePlatform.Http get all pages", async () => Check(string.Join(", ", await fusion.GetFromXDocumentFeedAllAsync(collection).Select(Title).ToListAsync()), "a note, a note with media, media alone"));
    await Show("ServicePlatform.Http get entry", async () => Check(Title(await fusion.GetFromXDocumentAsync(mediaId)), "media alone"));
    posted.Root!.Element(atom + "title")!.Value = "a changed note";
    await Show("ServicePlatform.Http put with the etag", async () => Check(Title(posted = await fusion.PutEntryAsXDocumentAsync(posted)), "a changed note"));
    await Show("ServicePlatform.Http options", async () => Check(string.Join(", ", await fusion.GetAllowedHttpMethodsAsync(posted)), "GET, PUT, DELETE, OPTIONS"));
    await Show("ServicePlatform.Http delete", async () => { await fusion.DeleteEntryAsync(posted); return $"then get possibly missing: {Check(Title(await fusion.GetFromXDocumentPossiblyMissingAsync(posted)), "none")}"; });
}

return succeeded ? 0 : 1;

// An app registered at the identity server (Identity.AppRegistration), signing browsers in by the cookie flow with the
// claims extension given, its service locations from App Configuration.
async Task<WebApplication> StartAsync(int port, Action<IIdentityAuthenticationBuilder> claims)
{
    var builder = WebApplication.CreateBuilder();
    builder.WebHost.ConfigureKestrel(kestrel => kestrel.Listen(IPAddress.Loopback, port, listen => listen.UseHttps(certificate)));
    builder.Logging.SetMinimumLevel(LogLevel.Warning);
    builder.Configuration.AddConfiguration(identityConfiguration);
    builder.Services.AddIdentityApplicationRegistration((o, _) =>
    {
        o.RegistrationSecret = "stand-in-registration-secret";
        o.App = new() { NameIdentifier = AppId, Secret = AppSecret, DisplayName = "Platform example", Description = "Signs users in.", PrimaryBaseUri = $"https://127.0.0.1:{port}/", UserId = Guid.Parse("5b0b5c9e-3c1f-4d6a-9b8e-2f7d4a1c6e03") };
    });
    var authentication = builder.Services.AddObdeniaAuthentication((o, _) => { o.AppId = AppId; o.AppSecret = AppSecret; })
        .AddObdeniaOidcCookie("oidc", "cookie", "Bearer", (o, _) => { o.Cookie.SessionCookieName = "example"; o.Cookie.SessionCookiePath = "/"; })
        .AddObdeniaJwtBearer("Bearer");
    claims(authentication);
    builder.Services.AddAuthorization();
    builder.Services.AddObdeniaCommunication().AddObdeniaHttpClient("fusion", (o, sp) =>
    {
        o.AuthType = IdentityCommunicationAuthType.ClientCredentialsToken;
        o.Resource = "fusion";
        o.ConfigureClient = client => client.BaseAddress = new Uri(sp.GetRequiredService<IConfiguration>()["ServiceLocations:FusionBaseUri"] + "pub/private/");
    });

    var app = builder.Build();
    app.MapGet("/", (ClaimsPrincipal user) => user.Claims.Select(c => $"{c.Type}={c.Value}")).RequireAuthorization();
    app.MapGet("/sign-out", async (HttpContext context) =>
    {
        await context.SignOutAsync("cookie");
        await context.SignOutAsync("oidc", new AuthenticationProperties { RedirectUri = "/signed-out" });
    });
    app.MapGet("/signed-out", (ClaimsPrincipal user) => user.Identity?.IsAuthenticated == true ? "still signed in" : "signed out");
    await app.StartAsync();
    var registration = await app.Services.GetRequiredService<IIdentityAppRegistrant>().RegisterAsync(CancellationToken.None);
    succeeded &= registration.Succeeded;
    return app;
}

// The browser's part: the app sends it to the identity server, whose page posts the code back.
async Task<string> SignInAsync(string app, params string[] shown)
{
    string page = await browser.GetStringAsync(app);
    string action = WebUtility.HtmlDecode(Regex.Match(page, "action=\"([^\"]+)\"").Groups[1].Value);
    var fields = Regex.Matches(page, "name=\"(\\w+)\" value=\"([^\"]*)\"").ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
    var claims = await (await browser.PostAsync(action, new FormUrlEncodedContent(fields))).EnsureSuccessStatusCode().Content.ReadFromJsonAsync<string[]>();
    var wanted = claims!.Where(c => shown.Contains(c.Split('=')[0])).ToArray();
    succeeded &= shown.All(s => wanted.Any(c => c.StartsWith(s + "=")));
    return string.Join(", ", wanted);
}

string Check(string value, string expected)
{
    succeeded &= value == expected;
    return value;
}

async Task Show(string job, Func<Task<string>> call)
{
    try
    {
        Console.WriteLine($"{job}: {await call()}");
    }
    catch (Exception e) when (e is HttpRequestException or InvalidOperationException or JsonException)
    {
        succeeded = false;
        Console.WriteLine($"{job}: FAILED {e.Message}");
    }
}

/// <summary>The caller's own extender: a greeting by the user's name.</summary>
internal sealed class GreetingExtender : IClaimsExtender
{
    public Task ExtendAsync(ClaimsExtensionContext context)
    {
        context.ExtendedClaims.Add(new Claim("greeting", $"Hello, {context.Current?.FirstOrDefault(c => c.Type == "name")?.Value}"));
        return Task.CompletedTask;
    }
}
