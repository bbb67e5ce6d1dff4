/*
 * Runs the identity libraries end to end against the fixture's identity server. Each test starts
 * an app on a test server through the shared fixture, drives it over HTTP, and checks both the
 * app's answers and the fixture's store. The tests cover app registration, bearer validation of
 * app and device tokens, reverse proxies that exchange the signed-in user's token for an upstream,
 * and the cookie sign-in flow with token refresh and sign-out. The collection attribute gives
 * every test the same fixture instance, so they share its store and run one at a time.
 */
using System.Net;
using System.Security.Claims;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.JsonWebTokens;
using Privifen.Identity.AppRegistration.Abstractions;
using Privifen.Identity.AppRegistration.Extensions;
using Privifen.Identity.Authentication.Extensions;
using Privifen.Identity.Communication.Authentication;
using Privifen.WebPlatform.ServiceProxy;
using StandInServers.Identity;
using static Privifen.Tests.IdentityStandInFixture;

namespace Privifen.Tests;

/// <summary>The identity libraries' jobs as a caller uses them, against the identity stand-in.</summary>
[Collection(IdentityStandInCollection.Name)]
public class IdentityEndToEndTests(IdentityStandInFixture standIn)
{
    [Fact]
    public async Task Registration_puts_the_app_with_a_registration_token_and_the_app_becomes_a_client()
    {
        // The options carry the registration secret and the app to register. The second lambda is
        // the map step, left empty because registration needs no endpoint.
        await using var app = await standIn.StartAppAsync(b => b.Services.AddIdentityApplicationRegistration((o, _) =>
        {
            o.RegistrationSecret = "stand-in-registration-secret";
            o.App = new() { NameIdentifier = "registered-app", Secret = "registered-secret", DisplayName = "Registered", Description = "By a test.", PrimaryBaseUri = "https://registered.test/", UserId = Guid.NewGuid() };
        }), _ => { });

        // RegisterAsync hands back a result object rather than throwing, so the test reads
        // Succeeded and Error instead of catching.
        var result = await app.Services.GetRequiredService<IIdentityAppRegistrant>().RegisterAsync(CancellationToken.None);

        // Error's message becomes the assertion message, so a failed registration shows its cause.
        Assert.True(result.Succeeded, result.Error?.Message);
        Assert.Equal("registered-app", result.Value.NameIdentifier);
        // Checks the store directly: the registered app's name and secret now authenticate as a
        // client.
        Assert.True(standIn.Store.Authenticates("registered-app", "registered-secret"));

        // A blank registration secret is a failed result, not an exception.
        await using var blank = await standIn.StartAppAsync(b => b.Services.AddIdentityApplicationRegistration((o, _) => o.App = new() { NameIdentifier = "blank-app", Secret = "s", DisplayName = "Blank", Description = "By a test.", PrimaryBaseUri = "https://blank.test/", UserId = Guid.NewGuid() }), _ => { });
        // This second app sets only App and leaves RegistrationSecret unset, and Error must hold
        // an InvalidOperationException.
        Assert.IsType<InvalidOperationException>((await blank.Services.GetRequiredService<IIdentityAppRegistrant>().RegisterAsync(CancellationToken.None)).Error);
    }

    /// <summary>A caller's events that take the token from the query when the request has none.</summary>
    public sealed class QueryTokenEvents : JwtBearerEvents
    {
        /// <summary>
        /// JwtBearer raises MessageReceived before it reads the Authorization header. ??= keeps any
        /// token already set; if the query has no access_token, the empty StringValues converts to
        /// null and the handler reads the header as usual.
        /// </summary>
        public override Task MessageReceived(MessageReceivedContext context)
        {
            context.Token ??= context.Request.Query["access_token"];
            return Task.CompletedTask;
        }
    }

    [Fact]
    public async Task Jwt_bearer_accepts_a_v2_token_and_upgrades_a_v1_token_by_exchange()
    {
        // /who answers with the sub claim, or client_sub when sub is missing, then the ver claim.
        // An answer such as "<subject> 2.0" therefore shows both who was seen and that version 2
        // claims reached the principal.
        await using var app = await standIn.StartAppAsync(b =>
        {
            // The handler resolves EventsType from the request's services, so the events class
            // must be registered here.
            b.Services.AddSingleton<QueryTokenEvents>();
            b.Services.AddObdeniaAuthentication((o, _) => { o.AppId = AppId; o.AppSecret = AppSecret; }).AddObdeniaJwtBearer("Bearer", (o, _) => o.EventsType = typeof(QueryTokenEvents));
            b.Services.AddAuthorization();
        }, a => a.MapGet("/who", (ClaimsPrincipal user) => $"{user.FindFirstValue("sub") ?? user.FindFirstValue("client_sub")} {user.FindFirstValue("ver")}").RequireAuthorization());
        var client = app.GetTestClient();

        async Task<string> Who(string token)
        {
            using var request = new HttpRequestMessage(HttpMethod.Get, "/who") { Headers = { { "Authorization", "Bearer " + token } } };
            // EnsureSuccessStatusCode turns a rejected token into an exception that fails the
            // test, instead of an error body to compare.
            return await (await client.SendAsync(request)).EnsureSuccessStatusCode().Content.ReadAsStringAsync();
        }

        // An app token is already version 2, so the answer is the app's subject and 2.0.
        Assert.Equal($"{IdentityStore.SubjectOf(AppId)} 2.0", await Who(await standIn.AppTokenAsync()));
        // The password grant gives a version 1 device token, yet the answer still ends in 2.0. The
        // handler exchanged the token, and the subject stays the device's.
        Assert.Equal($"{IdentityStore.SubjectOf(Device)} 2.0", await Who(await standIn.DeviceTokenAsync()));
        // Without a bearer header, the caller's events still get the request and find its token.
        var fromQuery = await client.GetAsync("/who?access_token=" + await standIn.AppTokenAsync());
        Assert.Equal($"{IdentityStore.SubjectOf(AppId)} 2.0", await fromQuery.EnsureSuccessStatusCode().Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task Proxies_forward_their_paths_to_the_upstream_with_the_users_token_exchanged()
    {
        // Records the path and raw Authorization header of each request the upstream receives; it
        // is read only after both proxied calls have returned.
        var seen = new List<(string Path, string Authorization)>();
        WebApplicationBuilder upstreamBuilder = WebApplication.CreateBuilder();
        upstreamBuilder.Logging.ClearProviders();
        // Port 0 lets Kestrel pick a free loopback port; the bound address is read from Urls after
        // start.
        upstreamBuilder.WebHost.UseKestrel(kestrel => kestrel.Listen(IPAddress.Loopback, 0));
        await using var upstream = upstreamBuilder.Build();
        upstream.MapGet("{**path}", (HttpRequest r) => seen.Add((r.Path, r.Headers.Authorization.ToString())));
        await upstream.StartAsync();
        string upstreamUri = upstream.Urls.Single() + "/";
        // Registers the upstream as an app in the store, so it can be the audience of the
        // exchanged tokens checked at the end.
        standIn.Store.Register(new RegisteredApp("upstream", "upstream-secret", upstreamUri));

        await using var app = await standIn.StartAppAsync(b =>
        {
            // The communication services get the test app's id and secret, which the store accepts
            // as a client.
            b.Services.AddObdeniaCommunication((o, _) => { o.Authentication.AppId = AppId; o.Authentication.AppSecret = AppSecret; });
            // A plain cookie scheme holds the session, and the /sign-in endpoint below puts the
            // user into it directly.
            b.Services.AddAuthentication("Cookies").AddCookie("Cookies");
            // Both proxies point at the same upstream, so the recorded paths show what each one
            // forwards.
            b.Services.AddReverseProxy().AddServiceProxyCore()
                .AddPermissions((o, _) => o.Destination = upstreamUri)
                .AddServiceProxy("Reports", (o, _) => o.Destination = upstreamUri);
        }, a =>
        {
            // Signs the token's user in with the token kept in the session.
            a.MapGet("/sign-in", (HttpContext c, string token) =>
            {
                // StoreTokens keeps access_token and expires_at in the cookie's properties, where
                // GetTokenAsync finds them. An expiry an hour out keeps the token from looking
                // due.
                var properties = new AuthenticationProperties();
                properties.StoreTokens([
                    new AuthenticationToken { Name = "access_token", Value = token },
                    new AuthenticationToken { Name = "expires_at", Value = DateTimeOffset.UtcNow.AddHours(1).ToString("o") }]);
                // The claims are taken from the token without validating it. The non-null
                // authentication type "test" makes the identity authenticated.
                return c.SignInAsync(new ClaimsPrincipal(new ClaimsIdentity(new JsonWebToken(token).Claims, "test")), properties);
            });
            a.MapReverseProxy();
        });
        // IdentityBrowser carries the session cookie from /sign-in into the proxied calls.
        var browser = new IdentityBrowser(app.GetTestClient());
        await browser.SendAsync(HttpMethod.Get, "/sign-in?token=" + await standIn.AppTokenAsync());

        (await browser.SendAsync(HttpMethod.Get, "/permissions/users/1")).EnsureSuccessStatusCode();
        (await browser.SendAsync(HttpMethod.Get, "/reports/daily")).EnsureSuccessStatusCode();

        // Each proxy drops its own prefix: /permissions/users/1 arrives as /users/1 and
        // /reports/daily as /daily, in call order.
        Assert.Equal(["/users/1", "/daily"], seen.Select(s => s.Path));
        foreach (var (_, authorization) in seen)
        {
            // Slicing off the 7 characters of "Bearer " leaves the token the proxy sent.
            var sent = new JsonWebToken(authorization["Bearer ".Length..]);
            // The forwarded token has the upstream as its only audience, and an act claim marking
            // impersonation, unlike the app token that signed the user in.
            Assert.Equal("urn:obdenia:app:upstream", Assert.Single(sent.Audiences));
            Assert.Contains(":impersonation", sent.GetClaim("act").Value);
        }
    }

    [Fact]
    public async Task Cookie_flow_signs_the_user_in_by_code_refreshes_the_token_and_signs_out_at_the_identity_server()
    {
        // StartCookieAppAsync wires the "oidc" and "cookie" schemes and /who; these endpoints sign
        // out of both, force the token's expiry, and read it back.
        await using var app = await standIn.StartCookieAppAsync(a =>
        {
            a.MapGet("/sign-out", async (HttpContext c) => { await c.SignOutAsync("cookie"); await c.SignOutAsync("oidc"); });
            // Makes the session's access token one at its expiry.
            a.MapGet("/expire", async (HttpContext c) =>
            {
                var session = await c.AuthenticateAsync("cookie");
                // Setting expires_at to now and signing in again rewrites the session cookie, so
                // the next authenticated request sees a token that is due.
                session.Properties!.UpdateTokenValue("expires_at", DateTimeOffset.UtcNow.ToString("o"));
                await c.SignInAsync("cookie", session.Principal!, session.Properties);
            });
            // RequireAuthorization sends this request through cookie authentication first. The
            // expiry check below passes only if that step refreshed the token.
            a.MapGet("/expires-at", Task<string?> (HttpContext c) => c.GetTokenAsync("expires_at")).RequireAuthorization();
        });
        var browser = new IdentityBrowser(app.GetTestClient());
        using HttpClient identityServer = standIn.Client();

        // SignInAsync runs the code flow through the browser and returns the session's refresh
        // token, which must be gone after sign-out.
        string refreshToken = await standIn.SignInAsync(browser);

        Assert.Equal("Stand-in User", await (await browser.SendAsync(HttpMethod.Get, "/who")).Content.ReadAsStringAsync());

        await browser.SendAsync(HttpMethod.Get, "/expire");
        var expiresAt = DateTimeOffset.Parse(await (await browser.SendAsync(HttpMethod.Get, "/expires-at")).Content.ReadAsStringAsync());

        // A refreshed token expires more than 30 minutes ahead; an unrefreshed one would still
        // show the instant /expire wrote.
        Assert.True(expiresAt > DateTimeOffset.UtcNow.AddMinutes(30), $"not refreshed: expires at {expiresAt:o}");

        // Signing out of oidc answers with a redirect to the identity server. The fixture's client
        // follows it without auto-redirect so the reply can be read.
        var signOut = await browser.SendAsync(HttpMethod.Get, "/sign-out");
        var back = await identityServer.GetAsync(signOut.Headers.Location);

        // The identity server sends the browser back to the app's sign-out callback with a state
        // parameter.
        Assert.StartsWith("http://localhost/signout-callback-oidc?state=", back.Headers.Location!.ToString());
        // Sign-out at the identity server removed the session's refresh token from the store.
        Assert.False(standIn.Store.RefreshTokens.ContainsKey(refreshToken));
    }
}
