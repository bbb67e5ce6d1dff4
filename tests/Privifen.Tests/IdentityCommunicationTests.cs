/*
 * Tests the identity communication package's HTTP clients with their traffic routed to TestHandler
 * instances instead of the network. Communication builds a fresh service collection with one
 * authority, app id and secret. Each test adds named clients, routes them and the package's
 * internal clients to a handler with Route, builds the provider and sends requests. TokenServer
 * answers the token endpoint with a fixed bearer token and records each token form, so tests can
 * count token requests and read their parameters. Other paths go to a given function or get 200.
 * The last test makes its own authorities and server certificates to exercise the certificate
 * callback.
 */
using System.Net;
using System.Net.Security;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Duende.AccessTokenManagement;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.DataProtection;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Privifen.Fusion;
using Privifen.Identity.Communication.Authentication;
using Privifen.Identity.Communication.Authentication.ResourceDiscovery;
using Privifen.Identity.Communication.Certificates;

namespace Privifen.Tests;

public class IdentityCommunicationTests
{
    /// <summary>
    /// Names of the internal clients for back-channel tokens, token exchange and resource
    /// discovery; Route registers handlers under these names so those calls reach the test handler.
    /// </summary>
    private const string BackChannel = "Duende.AccessTokenManagement.BackChannelHttpClient";
    private const string TokenExchange = "Privifen.Identity.Communication.Authentication.TokenExchange.ITokenExchangeTokenEndpointService";
    private const string Discovery = "Privifen.Identity.Communication.Authentication.ResourceDiscovery.IResourceDiscoveryEndpointService";

    private static IIdentityCommunicationBuilder Communication(string? authority = "https://id.test/")
    {
        var services = new ServiceCollection();
        services.AddLogging().AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
        return services.AddObdeniaCommunication((o, _) =>
        {
            o.Authentication.Authority = authority;
            o.Authentication.AppId = "app";
            o.Authentication.AppSecret = "secret";
        });
    }

    /// <summary>Sends the named clients' requests to the handler instead of the network.</summary>
    private static void Route(IServiceCollection services, TestHandler handler, params string[] names)
    {
        // ConfigurePrimaryHttpMessageHandler replaces only the innermost handler, so handlers the
        // package adds to a client, such as the one that attaches the bearer token, still run on
        // top of the test handler.
        foreach (var name in names)
            services.AddHttpClient(name).ConfigurePrimaryHttpMessageHandler(() => handler);
    }

    /// <summary>Answers the token endpoint with the token and records each token request's form.</summary>
    private static TestHandler TokenServer(string token, List<string> forms, Func<HttpRequestMessage, HttpResponseMessage>? other = null) => new(async r =>
    {
        // Anything other than /connect/token goes to other, or gets an empty 200 when other is
        // null or returns null.
        if (r.RequestUri!.AbsolutePath != "/connect/token")
            return other?.Invoke(r) ?? new HttpResponseMessage(HttpStatusCode.OK);
        forms.Add(await r.Content!.ReadAsStringAsync());
        // An expires_in of 3600 keeps the token valid for the rest of the test, so later requests
        // can reuse it instead of asking again.
        return TestHandler.Text($"{{\"access_token\":\"{token}\",\"token_type\":\"Bearer\",\"expires_in\":3600}}", "application/json");
    });

    private static string? Authorization(HttpRequestMessage request) => request.Headers.Authorization?.ToString();

    [Fact]
    public async Task Client_credentials_client_sends_its_token_and_reuses_it_and_a_none_client_sends_none()
    {
        var forms = new List<string>();
        var handler = TokenServer("cc-token", forms);
        var communication = Communication();
        communication.AddObdeniaHttpClient("api", (o, _) =>
        {
            o.AuthType = IdentityCommunicationAuthType.ClientCredentialsToken;
            o.Resource = "api";
        });
        communication.AddObdeniaHttpClient("plain", (_, _) => { });
        Route(communication.Services, handler, "api", "plain", BackChannel);
        var sp = communication.Services.BuildServiceProvider();
        var factory = sp.GetRequiredService<IHttpClientFactory>();

        // Two requests go through "api", yet only one token form is expected below, because the
        // second reuses the cached token; "plain" sets no auth type.
        await factory.CreateClient("api").GetAsync("https://api.test/a");
        await factory.CreateClient("api").GetAsync("https://api.test/b");
        await factory.CreateClient("plain").GetAsync("https://api.test/c");
        // A token service resolved anew still finds the cached token.
        Assert.Equal("cc-token", (await sp.GetRequiredService<IClientCredentialsTokenManagementService>().GetAccessTokenAsync("api", new TokenRequestParameters { Resource = "urn:obdenia:app:api" })).AccessToken);

        var form = Assert.Single(forms);
        Assert.Contains("grant_type=client_credentials", form);
        // The resource "api" is sent form-encoded with the app resource prefix, the same value
        // used for the cache lookup above.
        Assert.Contains("resource=urn%3Aobdenia%3Aapp%3Aapi", form);
        var sent = handler.Requests.Where(r => r.RequestUri!.Host == "api.test").ToList();
        // The third entry is null because the "plain" client sent no Authorization header.
        Assert.Equal(["Bearer cc-token", "Bearer cc-token", null], sent.Select(Authorization));
    }

    [Fact]
    public async Task Signed_in_user_request_sends_an_impersonation_token_from_a_cached_exchange()
    {
        var forms = new List<string>();
        var handler = TokenServer("impersonation-token", forms);
        var communication = Communication();
        communication.AddObdeniaHttpClient("api", (o, _) =>
        {
            o.AuthType = IdentityCommunicationAuthType.UserToken;
            o.Resource = "api";
        });
        // The cookie scheme needs data protection to write and read its ticket; the ephemeral
        // provider keeps the keys in memory for this test only.
        communication.Services.AddDataProtection().UseEphemeralDataProtectionProvider();
        communication.Services.AddAuthentication("Cookies").AddCookie("Cookies");
        Route(communication.Services, handler, "api", TokenExchange);
        var sp = communication.Services.BuildServiceProvider();

        // Sign the user in, then serve a request carrying the session cookie.
        var user = new ClaimsPrincipal(new ClaimsIdentity([new Claim("sub", Guid.NewGuid().ToString()), new Claim("client_id", "web")], "test"));
        var properties = new AuthenticationProperties();
        // The user's access token is stored in the cookie ticket and becomes the subject token of
        // the exchange; expires_at an hour ahead keeps it from counting as expired.
        properties.StoreTokens([
            new AuthenticationToken { Name = "access_token", Value = "user-token" },
            new AuthenticationToken { Name = "expires_at", Value = DateTimeOffset.UtcNow.AddHours(1).ToString("o") }]);
        var signIn = new DefaultHttpContext { RequestServices = sp.CreateScope().ServiceProvider };
        await signIn.SignInAsync("Cookies", user, properties);
        var served = new DefaultHttpContext { RequestServices = sp.CreateScope().ServiceProvider, User = user };
        // Only the name=value part of each Set-Cookie is copied into the Cookie header, as a
        // browser would send it.
        served.Request.Headers.Cookie = string.Join("; ", signIn.Response.Headers.SetCookie.Select(c => c!.Split(';')[0]));
        // Setting the accessor's context makes the served request, with its cookie and user, the
        // one the api client acts for.
        sp.GetRequiredService<IHttpContextAccessor>().HttpContext = served;

        var factory = sp.GetRequiredService<IHttpClientFactory>();
        await factory.CreateClient("api").GetAsync("https://api.test/a");
        await factory.CreateClient("api").GetAsync("https://api.test/b");

        // A single exchange form for two requests shows that the impersonation token was cached
        // after the first exchange.
        var form = Assert.Single(forms);
        Assert.Contains("grant_type=urn%3Aietf%3Aparams%3Aoauth%3Agrant-type%3Atoken-exchange", form);
        Assert.Contains("subject_token=user-token", form);
        Assert.Contains("requested_token_type=urn%3Aietf%3Aparams%3Aoauth%3Atoken-type%3Aaccess_token%3Aimpersonation", form);
        var sent = handler.Requests.Where(r => r.RequestUri!.Host == "api.test");
        Assert.Equal(["Bearer impersonation-token", "Bearer impersonation-token"], sent.Select(Authorization));
    }

    [Fact]
    public async Task Resource_discovery_picks_the_record_prefixing_the_request_and_reports_a_failure()
    {
        var up = false;
        // The up flag lets one handler fail the first discovery call with 500 and answer the
        // second with two records.
        var handler = TokenServer("cc-token", [], r => up
            ? TestHandler.Text("""{"records":[{"resource":"urn:obdenia:app:a","baseUris":["https://a.test/"]},{"resource":"urn:obdenia:app:b","baseUris":["https://b.test/x/"]}]}""", "application/json")
            : new HttpResponseMessage(HttpStatusCode.InternalServerError));
        var communication = Communication();
        communication.AddObdeniaHttpClient("api", (o, _) => o.AuthType = IdentityCommunicationAuthType.ClientCredentialsToken);
        Route(communication.Services, handler, BackChannel, Discovery);
        var discovery = communication.Services.BuildServiceProvider().GetRequiredService<IResourceDiscoveryManagementService>();

        // The failure comes back as a result with Failed set instead of an exception, and the next
        // call asks again rather than keeping the failure.
        var failed = await discovery.LookupResourceByRequestUriAsync("api", "https://b.test/x/1", CancellationToken.None);
        up = true;
        var found = await discovery.LookupResourceByRequestUriAsync("api", "https://b.test/x/1", CancellationToken.None);

        Assert.True(failed.Failed);
        Assert.Equal("urn:obdenia:app:b", found.Value);
    }

    [Fact]
    public void Options_validation_refuses_a_token_sending_client_without_authority()
    {
        var communication = Communication(authority: null);
        communication.AddObdeniaHttpClient("api", (o, _) => o.AuthType = IdentityCommunicationAuthType.ClientCredentialsToken);
        communication.AddObdeniaHttpClient("plain", (_, _) => { });
        var factory = communication.Services.BuildServiceProvider().GetRequiredService<IHttpClientFactory>();

        // Validation fails only for the token-sending client; "plain" sets no auth type and is
        // created even though no authority is set.
        Assert.Throws<OptionsValidationException>(() => factory.CreateClient("api"));
        Assert.NotNull(factory.CreateClient("plain"));
    }

    [Fact]
    public void Fusion_certificate_callback_accepts_a_chain_to_the_given_authority_and_refuses_another()
    {
        using var fusionAuthority = Authority("CN=Fusion Test CA");
        using var otherAuthority = Authority("CN=Other Test CA");
        using var fusionServer = Issue(fusionAuthority, "CN=fusion.test");
        using var otherServer = Issue(otherAuthority, "CN=other.test");
        // The trusted authority is given through a static property, not through the options passed
        // below.
        FusionCertificateValidation.CertificateAuthority = fusionAuthority;
        var callback = new SocketsHttpHandler()
            .ConfigureCertificateValidation(new IdentityCommunicationCertificateOptions { TrustFusionCertificateAuthority = true })
            .SslOptions.RemoteCertificateValidationCallback!;

        // Both calls pass RemoteCertificateChainErrors, so the outcome depends on the callback
        // checking the chain against the configured authority.
        Assert.True(callback(this, fusionServer, Chain(), SslPolicyErrors.RemoteCertificateChainErrors));
        Assert.False(callback(this, otherServer, Chain(), SslPolicyErrors.RemoteCertificateChainErrors));
    }

    /// <summary>
    /// Revocation checks are off because these certificates name no revocation source.
    /// </summary>
    private static X509Chain Chain() => new() { ChainPolicy = { RevocationMode = X509RevocationMode.NoCheck } };

    private static X509Certificate2 Authority(string name)
    {
        var request = new CertificateRequest(name, ECDsa.Create(ECCurve.NamedCurves.nistP256), HashAlgorithmName.SHA256);
        // Marks the certificate as a critical, unlimited-depth certificate authority whose key may
        // only sign certificates, so it can issue the server certificates below.
        request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
        request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign, true));
        // Valid from a day before now to a day after, so it covers the server certificates'
        // two-hour window.
        return request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1));
    }

    /// <summary>
    /// Signs the server certificate with the authority's key, gives it a random 8-byte serial
    /// number and makes it valid from an hour before now to an hour after.
    /// </summary>
    private static X509Certificate2 Issue(X509Certificate2 authority, string name) =>
        new CertificateRequest(name, ECDsa.Create(ECCurve.NamedCurves.nistP256), HashAlgorithmName.SHA256)
            .Create(authority, DateTimeOffset.UtcNow.AddHours(-1), DateTimeOffset.UtcNow.AddHours(1), RandomNumberGenerator.GetBytes(8));
}
