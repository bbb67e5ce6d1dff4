// Stands in for the identity server (the Authority of Identity.Communication, Identity.AppRegistration and Identity.Authentication, and the updater client's
// token endpoint): discovery document and signing keys, connect/token and connect/revocation
// (TokenEndpoint.cs), authorize and end-session of the cookie flow, api/v1/resources/discovery
// and PUT api/v1/apps/{id}.
using System.Net;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.IdentityModel.JsonWebTokens;

namespace StandInServers.Identity;

public static class IdentityStandIn
{
    /// <summary>
    /// The one user the cookie flow signs in.
    /// </summary>
    private const string UserId = "5b0b5c9e-3c1f-4d6a-9b8e-2f7d4a1c6e03";

    private const string IdentityServerResource = TokenIssuer.ResourcePrefix + "identityserver";
    private const string RegistrationClient = "obdenia-app-registration";
    private const string RegistrationScope = "app.internal.registration";

    internal static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web) { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };

    /// <summary>
    /// The clients come from Identity/clients.json beside the app; the signing key is kept in
    /// <paramref name="dataFolder"/>.
    /// </summary>
    public static IServiceCollection AddIdentityStandIn(this IServiceCollection services, string dataFolder)
    {
        services.AddSingleton(new IdentityStore(Path.Combine(AppContext.BaseDirectory, "Identity", "clients.json")));
        services.AddSingleton(new TokenIssuer(dataFolder));
        return services;
    }

    public static RouteGroupBuilder MapIdentityStandIn(this IEndpointRouteBuilder endpoints)
    {
        RouteGroupBuilder identity = endpoints.MapGroup("");
        identity.MapGet(".well-known/openid-configuration", Discovery);
        identity.MapGet(".well-known/openid-configuration/jwks", (TokenIssuer issuer) => Results.Json(issuer.Jwks()));
        identity.MapGet("connect/authorize", Authorize);
        identity.MapGet("connect/endsession", EndSession);
        identity.MapPost("connect/token", TokenEndpoint.TokenAsync);
        identity.MapPost("connect/revocation", TokenEndpoint.RevokeAsync);
        identity.MapGet("api/v1/resources/discovery", ResourcesAsync);
        identity.MapPut("api/v1/apps/{id}", RegisterAsync);
        return identity;
    }

    /// <summary>
    /// Tokens name the address they were asked at as their issuer.
    /// </summary>
    internal static string IssuerOf(HttpRequest request) => $"{request.Scheme}://{request.Host}";

    private static IResult Discovery(HttpRequest request)
    {
        string issuer = IssuerOf(request);
        return Results.Json(new
        {
            issuer,
            jwks_uri = issuer + "/.well-known/openid-configuration/jwks",
            authorization_endpoint = issuer + "/connect/authorize",
            token_endpoint = issuer + "/connect/token",
            end_session_endpoint = issuer + "/connect/endsession",
            revocation_endpoint = issuer + "/connect/revocation",
            response_types_supported = new[] { "code" },
            response_modes_supported = new[] { "form_post", "query" },
            subject_types_supported = new[] { "public" },
            id_token_signing_alg_values_supported = new[] { "RS256" },
            grant_types_supported = new[] { "authorization_code", "client_credentials", "password", "refresh_token", "urn:ietf:params:oauth:grant-type:token-exchange" },
        });
    }

    /// <summary>
    /// Signs the stand-in user in at once: issues a code for them and sends it back to the
    /// redirect_uri, as a self-posting form for response_mode form_post.
    /// </summary>
    private static IResult Authorize(HttpRequest request, IdentityStore store)
    {
        string? clientId = request.Query["client_id"], redirectUri = request.Query["redirect_uri"], state = request.Query["state"];
        if (clientId is null || !store.Clients.ContainsKey(clientId) || string.IsNullOrEmpty(redirectUri) || request.Query["response_type"] != "code")
        {
            return Results.BadRequest("A known client_id, a redirect_uri and response_type code are required.");
        }

        string code = IdentityStore.NewHandle();
        var user = new Dictionary<string, object> { ["sub"] = UserId, ["name"] = "Stand-in User", ["client_id"] = clientId, ["ver"] = "2.0" };
        store.Codes[code] = new Grant(clientId, user, request.Query["scope"], request.Query["resource"], redirectUri, request.Query["nonce"]);

        if (request.Query["response_mode"] == "form_post")
        {
            return Results.Content($"""
                <html><body onload="document.forms[0].submit()"><form method="post" action="{WebUtility.HtmlEncode(redirectUri)}">
                <input type="hidden" name="code" value="{code}"/><input type="hidden" name="state" value="{WebUtility.HtmlEncode(state)}"/>
                </form></body></html>
                """, "text/html");
        }

        return Results.Redirect(QueryHelpers.AddQueryString(redirectUri, new Dictionary<string, string?> { ["code"] = code, ["state"] = state }));
    }

    /// <summary>
    /// Keeps no session, so signing out is sending the browser back with its state.
    /// </summary>
    private static IResult EndSession(HttpRequest request)
    {
        string? redirectUri = request.Query["post_logout_redirect_uri"], state = request.Query["state"];
        if (string.IsNullOrEmpty(redirectUri))
        {
            return Results.Text("Signed out.");
        }

        return Results.Redirect(state is null ? redirectUri : QueryHelpers.AddQueryString(redirectUri, "state", state));
    }

    /// <summary>
    /// The registered apps with the base addresses their resource is found by.
    /// </summary>
    private static async Task<IResult> ResourcesAsync(HttpRequest request, IdentityStore store, TokenIssuer issuer)
    {
        if (await issuer.ValidateBearerAsync(request, IdentityServerResource) is null)
        {
            return Results.Unauthorized();
        }

        return Results.Json(new
        {
            records = store.Apps.Values.Select(app => new
            {
                resource = TokenIssuer.ResourcePrefix + app.NameIdentifier,
                baseUris = new[] { app.PrimaryBaseUri }.Concat(app.AdditionalBaseUris ?? []),
            }),
        });
    }

    /// <summary>
    /// Keeps the app sent with a registration token, and answers with the app as registered.
    /// </summary>
    private static async Task<IResult> RegisterAsync(string id, HttpRequest request, IdentityStore store, TokenIssuer issuer, ILogger<IdentityStore> logger)
    {
        JsonWebToken? token = await issuer.ValidateBearerAsync(request, IdentityServerResource);
        if (token is null)
        {
            return Results.Unauthorized();
        }

        if (!token.TryGetPayloadValue("client_id", out string? clientId) || clientId != RegistrationClient
            || !token.TryGetPayloadValue("scope", out string? scope) || !TokenEndpoint.HasScope(scope, RegistrationScope))
        {
            return Results.StatusCode(StatusCodes.Status403Forbidden);
        }

        RegisteredApp? app = await request.ReadFromJsonAsync<RegisteredApp>();
        if (app is null || app.NameIdentifier != id || string.IsNullOrEmpty(app.Secret) || !Uri.IsWellFormedUriString(app.PrimaryBaseUri, UriKind.Absolute))
        {
            return Results.BadRequest("The body must be the app named in the path, with a secret and an absolute primaryBaseUri.");
        }

        store.Register(app);
        logger.LogInformation("Registered app {NameIdentifier} at {PrimaryBaseUri}", app.NameIdentifier, app.PrimaryBaseUri);

        return Results.Json(new
        {
            id = Guid.Parse(IdentityStore.SubjectOf(id)),
            app.PrimaryBaseUri,
            AdditionalBaseUris = app.AdditionalBaseUris ?? [],
            ApiClientId = Guid.Parse(IdentityStore.SubjectOf(id)),
            app.UserId,
            app.NameIdentifier,
            app.DisplayName,
            app.Description,
            LogoUri = app.LogoPath,
            app.Enabled,
        });
    }
}
