// Stands in for the identity server's token and revocation endpoints (POST connect/token,
// POST connect/revocation). The token endpoint serves client credentials (the registration client
// among them), the updater client's password grant, token exchange (impersonation, delegation,
// version_upgrade), refresh tokens and the code of the cookie flow. Every token is made from the
// request; errors are 400 {error, error_description}.
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using Microsoft.IdentityModel.JsonWebTokens;

namespace StandInServers.Identity;

internal static class TokenEndpoint
{
    private const string TokenExchangeGrant = "urn:ietf:params:oauth:grant-type:token-exchange";
    private const string AccessTokenType = "urn:ietf:params:oauth:token-type:access_token";
    private const string VersionUpgrade = AccessTokenType + ":version_upgrade";
    private static readonly string[] ExchangeTypes = [AccessTokenType + ":impersonation", AccessTokenType + ":delegation", VersionUpgrade];

    /// <summary>
    /// Claims a token exchange carries over from the subject token.
    /// </summary>
    private static readonly string[] SubjectClaims = ["sub", "client_sub", "client_id", "name", "preferred_username", "act"];

    public static async Task<IResult> TokenAsync(HttpRequest request, IdentityStore store, TokenIssuer issuer, ILogger<TokenIssuer> logger)
    {
        IFormCollection form = await request.ReadFormAsync();
        string? clientId = ClientOf(request, form, store);
        if (clientId is null)
        {
            return Error("invalid_client", "Unknown client or wrong secret.");
        }

        string grantType = form["grant_type"].ToString();
        string? scope = Value(form["scope"]);
        string? resource = Value(form["resource"]);
        string? refreshToken = null;
        string? nonce = null;
        Dictionary<string, object> claims;
        switch (grantType)
        {
            case "client_credentials":
                claims = new() { ["client_id"] = clientId, ["client_sub"] = IdentityStore.SubjectOf(clientId), ["ver"] = "2.0" };
                break;

            case "password":
                string? username = Value(form["username"]), password = Value(form["password"]);
                if (username is null || password is null)
                {
                    return Error("invalid_request", "username and password are required.");
                }

                // The first password a username comes with is the one it keeps.
                if (store.Passwords.GetOrAdd(username, password) != password)
                {
                    return Error("invalid_grant", "Wrong password.");
                }

                // Version 1 tokens: no ver claim.
                claims = new() { ["sub"] = IdentityStore.SubjectOf(username), ["client_id"] = clientId, ["preferred_username"] = username };
                break;

            case TokenExchangeGrant:
                string? type = Value(form["requested_token_type"]);
                if (!ExchangeTypes.Contains(type))
                {
                    return Error("invalid_request", $"requested_token_type must be one of {string.Join(", ", ExchangeTypes)}.");
                }

                JsonWebToken? subject = await issuer.ValidateAsync(Value(form["subject_token"]));
                if (subject is null)
                {
                    return Error("invalid_grant", "subject_token is not a valid token of this server.");
                }

                bool isVersion2 = subject.TryGetPayloadValue("ver", out string? ver) && Version.TryParse(ver, out Version? version) && version.Major >= 2;
                if (!isVersion2 && type != VersionUpgrade)
                {
                    return Error("invalid_grant", "subject_token is a version 1 token: upgrade it first.");
                }

                claims = [];
                foreach (string name in SubjectClaims)
                {
                    if (subject.TryGetPayloadValue(name, out object? value) && value is not null)
                    {
                        claims[name] = value is JsonElement element ? element.Clone() : value;
                    }
                }

                claims["ver"] = "2.0";
                if (type != VersionUpgrade)
                {
                    // The requesting client becomes the actor, the subject's actors nested in it.
                    var actor = new Dictionary<string, object> { ["client_id"] = clientId, ["client_sub"] = IdentityStore.SubjectOf(clientId), ["token_exchange_type"] = type! };
                    if (claims.Remove("act", out object? previous))
                    {
                        actor["act"] = previous;
                    }

                    claims["act"] = actor;
                }

                break;

            case "refresh_token":
                refreshToken = Value(form["refresh_token"]);
                if (refreshToken is null || !store.RefreshTokens.TryGetValue(refreshToken, out Grant? refreshed) || refreshed.ClientId != clientId)
                {
                    return Error("invalid_grant", "Unknown refresh_token.");
                }

                claims = refreshed.Claims;
                scope ??= refreshed.Scope;
                resource ??= refreshed.Resource;
                break;

            case "authorization_code":
                if (Value(form["code"]) is not { } code || !store.Codes.TryRemove(code, out Grant? authorized)
                    || authorized.ClientId != clientId || authorized.RedirectUri != Value(form["redirect_uri"]))
                {
                    return Error("invalid_grant", "Unknown code, or one given to another client or redirect_uri.");
                }

                claims = authorized.Claims;
                scope = authorized.Scope;
                resource ??= authorized.Resource;
                nonce = authorized.Nonce;
                break;

            default:
                return Error("unsupported_grant_type", $"grant_type '{grantType}' is not served.");
        }

        string iss = IdentityStandIn.IssuerOf(request);
        string accessToken = issuer.Issue(iss, resource, scope is null ? claims : new Dictionary<string, object>(claims) { ["scope"] = scope });
        if (refreshToken is null && HasScope(scope, "offline_access"))
        {
            refreshToken = IdentityStore.NewHandle();
            store.RefreshTokens[refreshToken] = new Grant(clientId, claims, scope, resource);
        }

        // The cookie flow's code also gets the user's id token, for the client and its nonce.
        string? idToken = grantType == "authorization_code"
            ? issuer.Issue(iss, clientId, nonce is null ? claims : new Dictionary<string, object>(claims) { ["nonce"] = nonce }, "JWT")
            : null;

        logger.LogInformation("{Grant} token for client {ClientId}: sub {Subject}, aud {Audience}, ver {Version}",
            grantType == TokenExchangeGrant ? form["requested_token_type"].ToString() : grantType, clientId,
            claims.GetValueOrDefault("sub") ?? claims.GetValueOrDefault("client_sub"), resource, claims.GetValueOrDefault("ver"));

        return Results.Json(new
        {
            access_token = accessToken,
            token_type = "Bearer",
            expires_in = (int)TokenIssuer.Lifetime.TotalSeconds,
            scope,
            refresh_token = refreshToken,
            id_token = idToken,
            issued_token_type = grantType == TokenExchangeGrant ? AccessTokenType : null,
        }, IdentityStandIn.Json);
    }

    public static async Task<IResult> RevokeAsync(HttpRequest request, IdentityStore store)
    {
        IFormCollection form = await request.ReadFormAsync();
        string? clientId = ClientOf(request, form, store);
        if (clientId is null)
        {
            return Error("invalid_client", "Unknown client or wrong secret.");
        }

        // Only a client's own refresh tokens are revoked; any other token is answered the same.
        string token = form["token"].ToString();
        if (store.RefreshTokens.TryGetValue(token, out Grant? grant) && grant.ClientId == clientId)
        {
            store.RefreshTokens.TryRemove(token, out _);
        }

        return Results.Ok();
    }

    /// <summary>
    /// The client authenticated by a Basic header or by client_id and client_secret in the form;
    /// null when it is unknown or its secret is wrong.
    /// </summary>
    private static string? ClientOf(HttpRequest request, IFormCollection form, IdentityStore store)
    {
        string? clientId = Value(form["client_id"]), secret = Value(form["client_secret"]);
        if (AuthenticationHeaderValue.TryParse(request.Headers.Authorization, out AuthenticationHeaderValue? header) && header.Scheme == "Basic")
        {
            string[] pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Parameter ?? "")).Split(':', 2);
            clientId = Uri.UnescapeDataString(pair[0]);
            secret = pair.Length > 1 ? Uri.UnescapeDataString(pair[1]) : null;
        }

        return store.Authenticates(clientId, secret) ? clientId : null;
    }

    internal static bool HasScope(string? scope, string wanted) => scope?.Split(' ').Contains(wanted) ?? false;

    private static string? Value(Microsoft.Extensions.Primitives.StringValues values) => string.IsNullOrEmpty(values) ? null : values.ToString();

    private static IResult Error(string error, string description)
        => Results.Json(new { error, error_description = description }, statusCode: StatusCodes.Status400BadRequest);
}
