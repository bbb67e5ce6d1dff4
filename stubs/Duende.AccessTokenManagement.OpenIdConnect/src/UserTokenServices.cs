// Stands in for the Duende.AccessTokenManagement.OpenIdConnect package (not served here): the
// user token services, keeping the tokens in the authentication properties of the signed-in
// user's session and refreshing and revoking them at the identity server.
using System.Collections.Concurrent;
using System.Globalization;
using System.Security.Claims;
using IdentityModel.Client;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.OpenIdConnect;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;

namespace Duende.AccessTokenManagement.OpenIdConnect;

public interface IUserTokenManagementService
{
    /// <summary>
    /// Returns the signed-in user's access token, refreshed first when it is about to expire.
    /// </summary>
    Task<UserToken> GetAccessTokenAsync(ClaimsPrincipal user, UserTokenRequestParameters? parameters = null, CancellationToken cancellationToken = default);
}

public interface IUserTokenEndpointService
{
    Task<UserToken> RefreshAccessTokenAsync(UserToken userToken, UserTokenRequestParameters parameters, CancellationToken cancellationToken = default);

    Task RevokeRefreshTokenAsync(UserToken userToken, UserTokenRequestParameters parameters, CancellationToken cancellationToken = default);
}

public interface IUserTokenRequestSynchronization
{
    /// <summary>
    /// Concurrent calls with the same key share one running request.
    /// </summary>
    Task<UserToken> SynchronizeAsync(string key, Func<Task<UserToken>> getToken);
}

internal class UserTokenRequestSynchronization : IUserTokenRequestSynchronization
{
    private readonly ConcurrentDictionary<string, Lazy<Task<UserToken>>> requests = new();

    public async Task<UserToken> SynchronizeAsync(string key, Func<Task<UserToken>> getToken)
    {
        try
        {
            return await requests.GetOrAdd(key, _ => new Lazy<Task<UserToken>>(getToken)).Value.ConfigureAwait(false);
        }
        finally
        {
            requests.TryRemove(key, out _);
        }
    }
}

internal class UserTokenManagementService(
    IHttpContextAccessor httpContextAccessor,
    IUserTokenEndpointService endpointService,
    IUserTokenRequestSynchronization sync) : IUserTokenManagementService
{
    /// <summary>
    /// A token this close to its expiry is refreshed before it is handed out.
    /// </summary>
    private static readonly TimeSpan RefreshBeforeExpiration = TimeSpan.FromMinutes(1);

    public async Task<UserToken> GetAccessTokenAsync(ClaimsPrincipal user, UserTokenRequestParameters? parameters = null, CancellationToken cancellationToken = default)
    {
        HttpContext? httpContext = httpContextAccessor.HttpContext;
        if (user.Identity?.IsAuthenticated != true || httpContext is null)
        {
            return new UserToken { Error = "No signed-in user." };
        }

        AuthenticateResult session = await httpContext.AuthenticateAsync().ConfigureAwait(false);
        if (!session.Succeeded)
        {
            return new UserToken { Error = "No session for the signed-in user." };
        }

        UserToken token = UserTokenStore.Read(session.Properties);
        if (string.IsNullOrWhiteSpace(token.AccessToken))
        {
            return new UserToken { Error = "No access token in the user's session." };
        }

        // The one-minute margin is fixed in this stub, while the library takes it from
        // UserTokenManagementOptions.RefreshBeforeExpiration, which defaults to 60 seconds. With
        // the fixed margin, a token with 50 seconds left is refreshed, and one with two minutes
        // left is returned as it is.
        if (token.Expiration - RefreshBeforeExpiration > DateTimeOffset.UtcNow || string.IsNullOrWhiteSpace(token.RefreshToken))
        {
            return token;
        }

        UserToken refreshed = await sync.SynchronizeAsync(
            token.RefreshToken,
            () => endpointService.RefreshAccessTokenAsync(token, parameters ?? new UserTokenRequestParameters(), cancellationToken)).ConfigureAwait(false);
        if (!refreshed.IsError)
        {
            UserTokenStore.Write(session.Properties, refreshed);
            await httpContext.SignInAsync(session.Ticket.AuthenticationScheme, session.Principal, session.Properties).ConfigureAwait(false);
        }

        return refreshed;
    }
}

internal class UserTokenEndpointService(
    IOptionsMonitor<OpenIdConnectOptions> oidcOptionsMonitor,
    IOptions<UserTokenManagementOptions> options) : IUserTokenEndpointService
{
    public async Task<UserToken> RefreshAccessTokenAsync(UserToken userToken, UserTokenRequestParameters parameters, CancellationToken cancellationToken = default)
    {
        // A null ChallengeScheme makes IOptionsMonitor.Get return the options registered under the
        // default name. The library instead looks up the app's default challenge scheme in that
        // case.
        OpenIdConnectOptions oidc = oidcOptionsMonitor.Get(options.Value.ChallengeScheme);
        var configuration = await oidc.ConfigurationManager!.GetConfigurationAsync(cancellationToken).ConfigureAwait(false);

        TokenResponse response = await oidc.Backchannel.RequestRefreshTokenAsync(new RefreshTokenRequest
        {
            Address = configuration.TokenEndpoint,
            ClientId = oidc.ClientId!,
            ClientSecret = oidc.ClientSecret,
            ClientCredentialStyle = ClientCredentialStyle.PostBody,
            RefreshToken = userToken.RefreshToken!,
            Resource = parameters.Resource is null ? [] : [parameters.Resource],
        }, cancellationToken).ConfigureAwait(false);

        if (response.IsError)
        {
            return new UserToken { Error = response.Error ?? "Token refresh failed." };
        }

        return new UserToken
        {
            AccessToken = response.AccessToken,
            AccessTokenType = response.TokenType,
            // A response without a new refresh token keeps the one it was refreshed with.
            RefreshToken = response.RefreshToken ?? userToken.RefreshToken,
            Expiration = response.ExpiresIn == 0 ? DateTimeOffset.MaxValue : DateTimeOffset.UtcNow.AddSeconds(response.ExpiresIn),
        };
    }

    public async Task RevokeRefreshTokenAsync(UserToken userToken, UserTokenRequestParameters parameters, CancellationToken cancellationToken = default)
    {
        OpenIdConnectOptions oidc = oidcOptionsMonitor.Get(options.Value.ChallengeScheme);
        var configuration = await oidc.ConfigurationManager!.GetConfigurationAsync(cancellationToken).ConfigureAwait(false);
        if (configuration.RevocationEndpoint is not { Length: > 0 } endpoint)
        {
            return;
        }

        TokenRevocationResponse response = await oidc.Backchannel.RevokeTokenAsync(new TokenRevocationRequest
        {
            Address = endpoint,
            ClientId = oidc.ClientId!,
            ClientSecret = oidc.ClientSecret,
            ClientCredentialStyle = ClientCredentialStyle.PostBody,
            Token = userToken.RefreshToken!,
            TokenTypeHint = "refresh_token",
        }, cancellationToken).ConfigureAwait(false);

        if (response.IsError)
        {
            throw new InvalidOperationException($"Refresh token revocation failed. Error: {response.Error}");
        }
    }
}

/// <summary>
/// Reads and writes the tokens under the names the OpenID Connect handler saves them with.
/// </summary>
internal static class UserTokenStore
{
    public static UserToken Read(AuthenticationProperties properties)
    {
        bool parsed = DateTimeOffset.TryParse(properties.GetTokenValue("expires_at"), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTimeOffset expiration);
        return new UserToken
        {
            AccessToken = properties.GetTokenValue("access_token"),
            AccessTokenType = properties.GetTokenValue("token_type"),
            RefreshToken = properties.GetTokenValue("refresh_token"),
            Expiration = parsed ? expiration : DateTimeOffset.MaxValue,
        };
    }

    public static void Write(AuthenticationProperties properties, UserToken token)
    {
        var values = new Dictionary<string, string?>
        {
            ["access_token"] = token.AccessToken,
            ["token_type"] = token.AccessTokenType,
            ["refresh_token"] = token.RefreshToken,
            ["expires_at"] = token.Expiration.ToString("o", CultureInfo.InvariantCulture),
        };

        // Other saved tokens, such as the id_token, are kept.
        List<AuthenticationToken> tokens = properties.GetTokens().Where(t => !values.ContainsKey(t.Name)).ToList();
        tokens.AddRange(values.Where(v => !string.IsNullOrWhiteSpace(v.Value)).Select(v => new AuthenticationToken { Name = v.Key, Value = v.Value! }));
        properties.StoreTokens(tokens);
    }
}
