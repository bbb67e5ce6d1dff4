/*
 * Calls the authority's token endpoint through IdentityModel extensions on the injected
 * HttpClient, either exchanging a subject access token for a new token or refreshing one obtained
 * earlier. Both paths read the named client's authority, app id and secret at call time, post
 * credentials in the form body, and return an error response as a failed result rather than
 * throwing.
 */
using Privifen.Identity.Communication.Authentication.TokenExchange.Models;
using Privifen.Identity.Communication.Internal;
using IdentityModel.Client;
using Microsoft.Extensions.Options;

namespace Privifen.Identity.Communication.Authentication.TokenExchange;

internal class TokenExchangeTokenEndpointService(
    HttpClient httpClient,
    IOptionsMonitor<IdentityCommunicationHttpClientOptions> optionsMonitor) : ITokenExchangeTokenEndpointService
{
    /// <summary>
    /// Resolved against the authority, so an authority path without a trailing slash loses its last
    /// segment.
    /// </summary>
    private const string TokenEndpoint = "connect/token";

    private readonly HttpClient httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
    private readonly IOptionsMonitor<IdentityCommunicationHttpClientOptions> optionsMonitor = optionsMonitor ?? throw new ArgumentNullException(nameof(optionsMonitor));

    public async Task<Result<TokenExchangeToken, Exception>> RequestTokenAsync(string clientName, TokenExchangeTokenRequestParameters requestParameters, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(clientName);
        ArgumentNullException.ThrowIfNull(requestParameters);

        IdentityCommunicationHttpClientOptions options = optionsMonitor.Get(clientName);

        // Only Resource, Scope, SubjectToken and RequestedTokenType come from the parameters; the
        // subject token is always declared an access token.
        TokenExchangeTokenRequest tokenExchangeTokenRequest = new TokenExchangeTokenRequest
        {
            Address = new Uri(new Uri(options.Authentication.Authority), TokenEndpoint).ToString(),
            ClientId = options.Authentication.AppId,
            ClientSecret = options.Authentication.AppSecret,
            ClientCredentialStyle = ClientCredentialStyle.PostBody,

            Resource = requestParameters.Resource,
            Scope = requestParameters.Scope,
            SubjectToken = requestParameters.SubjectToken,
            SubjectTokenType = "urn:ietf:params:oauth:token-type:access_token",
            RequestedTokenType = requestParameters.RequestedTokenType.Identifier
        };

        TokenResponse response = await httpClient.RequestTokenExchangeTokenAsync(tokenExchangeTokenRequest, cancellationToken).ConfigureAwait(false);
        if (response.IsError)
        {
            // Becomes the failure side of the result, with any transport exception kept inner.
            return new Exception($"Token exchange token request failed. Error: {response.Error}", response.Exception);
        }

        // Expiry counts from when the response is handled: ExpiresIn 3600 gives now plus one hour;
        // the parameters travel with the token for later refreshes.
        return new TokenExchangeToken(
            response.AccessToken!,
            response.RefreshToken!,
            DateTimeOffset.UtcNow.AddSeconds(response.ExpiresIn),
            requestParameters);
    }

    public async Task<Result<TokenExchangeToken, Exception>> RefreshTokenAsync(string clientName, TokenExchangeToken token, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(clientName);
        ArgumentNullException.ThrowIfNull(token);

        // Checked by the management service beforehand; here a missing refresh token throws
        // instead of failing the result.
        if (token.RefreshToken is null)
        {
            throw new ArgumentException("Cannot refresh a token that does not have a refresh token.", nameof(token));
        }

        IdentityCommunicationHttpClientOptions options = optionsMonitor.Get(clientName);

        // Resource and scope are replayed from the original request: a blank resource becomes an
        // empty list so none is sent, otherwise a one-element list.
        RefreshTokenRequest request = new RefreshTokenRequest
        {
            Address = new Uri(new Uri(options.Authentication.Authority), TokenEndpoint).ToString(),
            ClientId = options.Authentication.AppId,
            ClientSecret = options.Authentication.AppSecret,
            RefreshToken = token.RefreshToken,
            Resource = string.IsNullOrWhiteSpace(token.RequestParameters.Resource) ? [] : [token.RequestParameters.Resource],
            Scope = token.RequestParameters.Scope,
            ClientCredentialStyle = ClientCredentialStyle.PostBody
        };

        TokenResponse response = await httpClient.RequestRefreshTokenAsync(request, cancellationToken).ConfigureAwait(false);
        if (response.IsError)
        {
            return new Exception($"Token exchange token refresh failed. Error: {response.Error}", response.Exception);
        }

        // Carries the original request parameters forward, so a later refresh replays the same
        // resource and scope.
        return new TokenExchangeToken(
            response.AccessToken!,
            response.RefreshToken!,
            DateTimeOffset.UtcNow.AddSeconds(response.ExpiresIn),
            token.RequestParameters);
    }
}
