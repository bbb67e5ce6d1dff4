using System.Net;
using System.Security.Claims;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using IdentityModel.Client;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Privifen.Fusion;
using Privifen.Identity.Authentication.Extensions;
using Privifen.Identity.Communication.Certificates;
using StandInServers;
using StandInServers.Fusion;
using StandInServers.Identity;

namespace Privifen.Tests;

/// <summary>
/// The identity stand-in, and the Fusion stand-in beside it, on Kestrel at a free 127.0.0.1 port,
/// with its own certificate authority, which the libraries trust as the Fusion certificate
/// authority. That authority is process-wide, so the tests using it run one at a time after the
/// parallel ones.
/// </summary>
public sealed class IdentityStandInFixture : IAsyncLifetime
{
    public const string AppId = "test-app";
    public const string AppSecret = "test-secret";
    public const string Device = "test-device";

    private readonly string folder = Directory.CreateTempSubdirectory().FullName;
    private X509Certificate2 authority = null!;
    private WebApplication server = null!;

    public string Authority { get; private set; } = null!;

    public IdentityStore Store => server.Services.GetRequiredService<IdentityStore>();

    public async Task InitializeAsync()
    {
        (authority, X509Certificate2 certificate) = Certificates.LoadOrCreate(folder);
        WebApplicationBuilder builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseKestrel(kestrel => kestrel.Listen(IPAddress.Loopback, 0, listen => listen.UseHttps(certificate)));
        builder.Services.AddIdentityStandIn(folder);
        server = builder.Build();
        server.MapIdentityStandIn();
        server.MapFusionStandIn(authority);
        await server.StartAsync();
        Authority = server.Urls.Single() + "/";
        Store.Clients[AppId] = AppSecret;
    }

    public async Task DisposeAsync()
    {
        await server.DisposeAsync();
        Directory.Delete(folder, true);
    }

    /// <summary>A client of the stand-in that trusts it as the libraries do and follows no redirect.</summary>
    public HttpClient Client()
    {
        FusionCertificateValidation.CertificateAuthority = authority;
        var handler = new SocketsHttpHandler { AllowAutoRedirect = false };
        return new HttpClient(handler.ConfigureCertificateValidation(new IdentityCommunicationCertificateOptions { TrustFusionCertificateAuthority = true }));
    }

    /// <summary>Starts an app on a test server, its identity server the stand-in.</summary>
    public async Task<WebApplication> StartAppAsync(Action<WebApplicationBuilder> configure, Action<WebApplication> map)
    {
        FusionCertificateValidation.CertificateAuthority = authority;
        WebApplicationBuilder builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseTestServer();
        builder.Configuration.AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["ServiceLocations:IdentityServerBaseUri"] = Authority,
            ["ServiceLocations:LocalIdentityServerBaseUri"] = Authority,
            ["ServiceLocations:FusionBaseUri"] = Authority,
        });
        configure(builder);
        WebApplication app = builder.Build();
        map(app);
        await app.StartAsync();
        return app;
    }

    /// <summary>
    /// Starts an app signing browsers in by the cookie flow, <paramref name="extend"/> adding to its
    /// authentication; /who answers with the user's name.
    /// </summary>
    public Task<WebApplication> StartCookieAppAsync(Action<WebApplication> map, Action<IIdentityAuthenticationBuilder>? extend = null)
        => StartAppAsync(b =>
        {
            var authentication = b.Services.AddObdeniaAuthentication((o, _) => { o.AppId = AppId; o.AppSecret = AppSecret; })
                .AddObdeniaOidcCookie("oidc", "cookie", "Bearer", (o, _) => { o.Cookie.SessionCookieName = "session"; o.Cookie.SessionCookiePath = "/"; })
                .AddObdeniaJwtBearer("Bearer");
            extend?.Invoke(authentication);
            b.Services.AddAuthorization();
        }, a =>
        {
            a.MapGet("/who", (ClaimsPrincipal user) => user.FindFirstValue("name")).RequireAuthorization();
            map(a);
        });

    /// <summary>
    /// Signs the browser in: the app's challenge, the stand-in's authorize form and the form posted
    /// back; <paramref name="user"/> may change the user's claims before the code is redeemed.
    /// Returns the refresh token the session got.
    /// </summary>
    public async Task<string> SignInAsync(IdentityBrowser browser, Action<Dictionary<string, object>>? user = null)
    {
        using HttpClient identityServer = Client();
        var before = Store.RefreshTokens.Keys.ToHashSet();
        var challenge = await browser.SendAsync(HttpMethod.Get, "/who");
        string form = await identityServer.GetStringAsync(challenge.Headers.Location);
        var fields = Regex.Matches(form, "name=\"(\\w+)\" value=\"([^\"]*)\"").ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
        user?.Invoke(Store.Codes[fields["code"]].Claims);
        await browser.SendAsync(HttpMethod.Post, "/signin-oidc", new FormUrlEncodedContent(fields));
        return Store.RefreshTokens.Keys.Single(token => !before.Contains(token));
    }

    /// <summary>A version 2 token of the test app for itself.</summary>
    public async Task<string> AppTokenAsync()
    {
        using HttpClient client = Client();
        TokenResponse response = await client.RequestClientCredentialsTokenAsync(new ClientCredentialsTokenRequest
        {
            Address = Authority + "connect/token", ClientId = AppId, ClientSecret = AppSecret, Resource = { "urn:obdenia:app:" + AppId },
        });
        return response.AccessToken ?? throw new InvalidOperationException(response.Error);
    }

    /// <summary>A device's version 1 token from the updater client's password grant.</summary>
    public async Task<string> DeviceTokenAsync()
    {
        using HttpClient client = Client();
        TokenResponse response = await client.RequestPasswordTokenAsync(new PasswordTokenRequest
        {
            Address = Authority + "connect/token", ClientId = "fusion.client", ClientSecret = "secret", UserName = Device, Password = "test-password", Scope = "openid",
        });
        return response.AccessToken ?? throw new InvalidOperationException(response.Error);
    }
}

[CollectionDefinition(Name, DisableParallelization = true)]
public sealed class IdentityStandInCollection : ICollectionFixture<IdentityStandInFixture>
{
    public const string Name = "Identity stand-in";
}

/// <summary>A browser's part towards a test server: keeps its cookies and says it is a browser.</summary>
public sealed class IdentityBrowser(HttpClient client)
{
    private readonly Dictionary<string, string> cookies = new();

    public async Task<HttpResponseMessage> SendAsync(HttpMethod method, string path, HttpContent? content = null)
    {
        using var request = new HttpRequestMessage(method, path) { Content = content };
        request.Headers.UserAgent.ParseAdd("Mozilla/5.0");
        if (cookies.Count > 0)
            request.Headers.Add("Cookie", string.Join("; ", cookies.Select(c => $"{c.Key}={c.Value}")));
        HttpResponseMessage response = await client.SendAsync(request);
        foreach (string setCookie in response.Headers.TryGetValues("Set-Cookie", out var values) ? values : [])
        {
            string[] pair = setCookie.Split(';')[0].Split('=', 2);
            if (pair[1].Length == 0)
                cookies.Remove(pair[0]);
            else
                cookies[pair[0]] = pair[1];
        }

        return response;
    }
}
