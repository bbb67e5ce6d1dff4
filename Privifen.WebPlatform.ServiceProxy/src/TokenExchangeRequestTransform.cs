/*
 * Per request, swaps in a token obtained by exchange for the proxied service. It skips
 * unauthenticated users, takes the resource from the named client options or from resource
 * discovery, fetches the user's access token, exchanges it for an impersonation token, and sets
 * that token as the bearer. Any missing value or failed call returns early, and the request is
 * then forwarded without a bearer token set here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Authentication;
using System.Threading.Tasks;
using Duende.AccessTokenManagement.OpenIdConnect;
using IdentityModel.Client;
using Yarp.ReverseProxy.Transforms;
using Privifen.Identity.Communication.Authentication;
using Privifen.Identity.Communication.Authentication.TokenExchange.Models;
using Privifen.Identity.Communication.Authentication.TokenExchange;
using Privifen.Identity.Communication.Authentication.ResourceDiscovery;
using Privifen.Identity.Communication.Claims;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Privifen.WebPlatform.ServiceProxy;

/// <inheritdoc/>
internal sealed class TokenExchangeRequestTransform(string proxyName) : RequestTransform
{
    public const string ClientNamePrefix = "Obdenia::WebPlat::ServiceProxy::";
    private readonly string _proxyName = proxyName ?? throw new ArgumentNullException(nameof(proxyName));
    /// <summary>
    /// This must equal the client name registered in AddServiceProxy, e.g.
    /// "Obdenia::WebPlat::ServiceProxy::Accounts", because the options lookup and the token
    /// exchange are both keyed by it.
    /// </summary>
    private readonly string _clientName = ClientNamePrefix + proxyName;

    /// <inheritdoc/>
    public override async ValueTask ApplyAsync(RequestTransformContext context)
    {
        var principal = context.HttpContext.User;
        // Services come from RequestServices because the transform outlives a request while
        // IOptionsSnapshot and the token services are resolved per request.
        var services = context.HttpContext.RequestServices;
        var logger = services.GetRequiredService<ILogger<TokenExchangeRequestTransform>>();

        // The scope attaches the proxy name to every log entry this method writes.
        using var _ = logger.BeginScope(new Dictionary<string, object>
        {
            {nameof(ServiceProxyName), _proxyName}
        });

        // check that we have a user
        if (principal is not { Identity.IsAuthenticated: true })
        {
            logger.LogDebug("User is not authenticated. Not applying Authorization header to outbound request.");

            return;
        }

        var httpClientOptionsSnapshot = services.GetRequiredService<IOptionsSnapshot<IdentityCommunicationHttpClientOptions>>();
        var options = httpClientOptionsSnapshot.Get(_clientName);

        #region Get the resource
        // A configured Resource takes priority; discovery runs only when it is null or blank.
        string? requestResource = options.Resource?.Value;
        if (string.IsNullOrWhiteSpace(requestResource))
        {
            var resourceDiscoveryService = services.GetRequiredService<IResourceDiscoveryManagementService>();

            // DestinationPrefix is the destination address chosen for this request, so the
            // resource lookup is keyed by the service address, not by the incoming path.
            string requestUrl = context.DestinationPrefix;

            var resourceLookupResponse = await resourceDiscoveryService
                .LookupResourceByRequestUriAsync(_clientName, requestUrl, context.HttpContext.RequestAborted)
                .ConfigureAwait(false);
            // A failed lookup is logged as a warning and the request continues without a bearer
            // token from this transform.
            if (resourceLookupResponse.Failed)
            {
                logger.LogWarning(
                    "Sending request unauthenticated. Failed to lookup resource for request with url {RequestUrl}. Error: {Error}",
                    requestUrl,
                    resourceLookupResponse.Error
                );

                return;
            }

            requestResource = resourceLookupResponse.Value;
        }
        #endregion

        var userToken = await services.GetRequiredService<IUserTokenManagementService>().GetAccessTokenAsync(
            principal,
            cancellationToken: context.HttpContext.RequestAborted
        ).ConfigureAwait(false);
        // A null token result and a blank access token are treated the same way.
        if (string.IsNullOrWhiteSpace(userToken?.AccessToken))
        {
            logger.LogDebug("No access token found from incoming request. Not applying Authorization header to outbound request.");

            return;
        }

        // The exchange sends the user id, client id, the user's access token, the optional "act"
        // claim as the actor, the scope "openid", the resolved resource and an impersonation token
        // type.
        logger.LogDebug("Exchanging 'access_token' from incoming request.");

        // Exchange the token
        var parameters = new TokenExchangeTokenRequestParameters(
            principal.GetUserId().ToString(),
            principal.GetClientId(),
            userToken.AccessToken,
            principal.FindFirst("act")?.Value,
            scope: "openid",
            resource: requestResource,
            requestedTokenType: TokenExchangeTokenTypeIdentifier.ImpersonationAccessToken
        );

        var exchangeResult = await services.GetRequiredService<ITokenExchangeTokenManagementService>()
            .GetAccessTokenAsync(
                _clientName,
                requestParameters: parameters,
                context.HttpContext.RequestAborted
            )
            .ConfigureAwait(false)
        ;

        // An exchange failure is only logged at debug level, unlike a resource lookup failure.
        if (exchangeResult.Failed)
        {
            logger.LogDebug("Sending request unauthenticated. Could not get token exchange token. Error: {Error}", exchangeResult.Error);

            return;
        }

        // The Authorization header of the outgoing proxy request is set to the exchanged token,
        // replacing any bearer value there.
        context.ProxyRequest.SetBearerToken(exchangeResult.Value.AccessToken);
    }
}
