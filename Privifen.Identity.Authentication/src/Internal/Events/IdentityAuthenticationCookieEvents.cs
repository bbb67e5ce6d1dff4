/*
 * Keeps the token stored in the authentication cookie usable on each request and upgrades
 * old-format sessions. ValidatePrincipal reads the user token from the ticket properties and
 * rejects the principal if it holds no access token. A principal whose version major is below 2
 * goes to UpgradeTokenAsync, which validates the old token, exchanges it, replaces the principal
 * and revokes the old refresh token. Otherwise, a token close to expiry goes to RefreshTokenAsync,
 * which uses the refresh token. Both paths write the new token back to the properties and set
 * ShouldRenew so the cookie is reissued, and SigningOut revokes the refresh token.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Threading.Tasks;
using Duende.AccessTokenManagement;
using Duende.AccessTokenManagement.OpenIdConnect;

using Privifen.Identity.Authentication.Internal.Validators;
using Privifen.Identity.Authentication.Options;
using Privifen.Identity.Communication.Authentication;
using Privifen.Identity.Communication.Authentication.TokenExchange;
using Privifen.Identity.Communication.Authentication.TokenExchange.Models;
using Privifen.Identity.Communication.Claims;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Authentication.OpenIdConnect;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Privifen.Identity.Authentication.Internal.Events
{
    internal class IdentityAuthenticationCookieEvents
        : CookieAuthenticationEvents
    {
        /// <summary>
        /// Name passed to the token exchange endpoint service; the full type name is followed
        /// directly by Client, with no separator.
        /// </summary>
        internal static readonly string ClientName = $"{typeof(IdentityAuthenticationCookieEvents).FullName}Client";

        /// <summary>
        /// A token is refreshed once it is within this many minutes of its expiry.
        /// </summary>
        private const int TokenBufferMinutes = 5;

        /// <summary>
        /// Name of the OpenID Connect scheme whose named options are looked up on every call, so
        /// the current options are always used.
        /// </summary>
        private readonly string oidcSchemeName;
        private readonly ITokenExchangeTokenEndpointService tokenExchangeTokenEndpointService;
        private readonly ITokenExchangeTokenRequestSynchronization exchangeSync;
        private readonly IUserTokenEndpointService userTokenEndpointService;
        private readonly IUserTokenRequestSynchronization userSync;
        private readonly ITokenValidator tokenValidator;
        private readonly IOptionsMonitor<OpenIdConnectOptions> oidcOptionsMonitor;
        private readonly ILogger<IdentityAuthenticationCookieEvents> logger;

        public IdentityAuthenticationCookieEvents(
            string oidcSchemeName,
            ITokenExchangeTokenEndpointService tokenExchangeTokenEndpointService,
            ITokenExchangeTokenRequestSynchronization exchangeSync,
            IUserTokenEndpointService userTokenEndpointService,
            IUserTokenRequestSynchronization userSync,
            ITokenValidator tokenValidator,
            IOptionsMonitor<OpenIdConnectOptions> oidcOptionsMonitor,
            ILogger<IdentityAuthenticationCookieEvents> logger)
        {
            this.oidcSchemeName = oidcSchemeName ?? throw new ArgumentNullException(nameof(oidcSchemeName));
            this.tokenExchangeTokenEndpointService = tokenExchangeTokenEndpointService ?? throw new ArgumentNullException(nameof(tokenExchangeTokenEndpointService));
            this.exchangeSync = exchangeSync ?? throw new ArgumentNullException(nameof(exchangeSync));
            this.userTokenEndpointService = userTokenEndpointService ?? throw new ArgumentNullException(nameof(userTokenEndpointService));
            this.userSync = userSync ?? throw new ArgumentNullException(nameof(userSync));
            this.tokenValidator = tokenValidator ?? throw new ArgumentNullException(nameof(tokenValidator));
            this.oidcOptionsMonitor = oidcOptionsMonitor ?? throw new ArgumentNullException(nameof(oidcOptionsMonitor));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public override async Task ValidatePrincipal(CookieValidatePrincipalContext context)
        {
            if (context.Principal is null)
            {
                return;
            }
            
            // GetUserToken reads the tokens held in the authentication properties of the cookie
            // ticket.
            var tokenFromDuendeStore = context.Properties.GetUserToken();

            if (string.IsNullOrWhiteSpace(tokenFromDuendeStore.AccessToken))
            {
                this.logger.LogWarning("No access token found in ticket. Rejecting principal.");
                context.RejectPrincipal();
                return;
            }

            // The upgrade branch runs regardless of expiry, so an old-format token is exchanged
            // and never refreshed here.
            var tokenVersion = context.Principal.GetVersion();
            if (tokenVersion.Major < 2)
            {
                await this.UpgradeTokenAsync(context, tokenFromDuendeStore).ConfigureAwait(false);
            }
            else if (tokenFromDuendeStore.Expiration.AddMinutes(-IdentityAuthenticationCookieEvents.TokenBufferMinutes)
                < DateTimeOffset.UtcNow)
            {
                // A refresh happens when expiry minus the buffer is already past: a token expiring
                // at 10:10 is refreshed on any request after 10:05.
                var oidcOptions = this.oidcOptionsMonitor.Get(this.oidcSchemeName);
                await this.RefreshTokenAsync(context, tokenFromDuendeStore, oidcOptions.Resource).ConfigureAwait(false);
            }
        }

        public override async Task SigningOut(CookieSigningOutContext context)
        {
            // SigningOut runs before the cookie handler deletes the cookie, so the refresh token
            // can still be read from the current session and revoked.
            await context.HttpContext.RevokeRefreshTokenAsync().ConfigureAwait(false);
        }

        private async Task UpgradeTokenAsync(
            CookieValidatePrincipalContext context,
            UserToken v1UserToken)
        {
            var oidcOptions = this.oidcOptionsMonitor.Get(this.oidcSchemeName);
            // The old token is checked first; an invalid one rejects the principal instead of
            // being sent to the exchange.
            var v1ValidationResult = await this.tokenValidator.ValidateV1TokenAsync(
                    v1UserToken.AccessToken,
                    oidcOptions,
                    context.HttpContext.RequestAborted)
                .ConfigureAwait(false);

            if (!v1ValidationResult.IsValid)
            {
                this.logger.LogInformation(v1ValidationResult.Exception, "Token validation failed for V1 token. Rejecting principal.");
                context.RejectPrincipal();
                return;
            }

            // context.Principal is non-null here because ValidatePrincipal returned early
            // otherwise. The scope joins to openid offline_access, which asks for a refresh token
            // alongside the upgraded access token.
            var requestParams = new TokenExchangeTokenRequestParameters(
                context.Principal.TryGetV1Subject(),
                resource: oidcOptions.Resource,
                subjectToken: v1UserToken.AccessToken,
                subjectActor: context.Principal.FindFirst("act")?.Value,
                scope: string.Join(' ', "openid", "offline_access"),
                requestedTokenType: TokenExchangeTokenTypeIdentifier.VersionUpgradeAccessToken,
                clientId: oidcOptions.ClientId);
            // The v1 access token is passed as the key to the synchronization wrapper around the
            // exchange call.
            var tokenRequestResult = await this.exchangeSync.SynchronizeAsync(
                    v1UserToken.AccessToken,
                    () => this.tokenExchangeTokenEndpointService.RequestTokenAsync(
                        ClientName,
                        requestParams,
                        context.HttpContext.RequestAborted))
                .ConfigureAwait(false);

            // A failed exchange throws instead of rejecting, so the error propagates out of cookie
            // validation rather than leaving the user unauthenticated.
            if (tokenRequestResult.Failed)
            {
                throw new InvalidOperationException("Could not upgrade token.", tokenRequestResult.Error);
            }

            var upgradedUserToken = new UserToken
            {
                AccessToken = tokenRequestResult.Value.AccessToken,
                RefreshToken = tokenRequestResult.Value.RefreshToken,
                Expiration = tokenRequestResult.Value.Expiration,
            };
            // The new token is stored before it is validated; if validation below fails, the
            // principal is still rejected.
            context.Properties.StoreUserToken(upgradedUserToken);

            var upgradedTokenValidationResult = await this.tokenValidator.ValidateTokenAsync(
                    tokenRequestResult.Value.AccessToken,
                    oidcOptions,
                    context.HttpContext.RequestAborted)
                .ConfigureAwait(false);

            if (!upgradedTokenValidationResult.IsValid)
            {
                this.logger.LogInformation(upgradedTokenValidationResult.Exception, "Token validation failed for upgraded token. Rejecting principal.");
                context.RejectPrincipal();
                return;
            }

            // The principal is rebuilt from the identity produced by validating the upgraded
            // token, so the old principal's claims are dropped. ShouldRenew reissues the cookie
            // with the new principal and tokens.
            context.ReplacePrincipal(new ClaimsPrincipal(upgradedTokenValidationResult.ClaimsIdentity));
            context.ShouldRenew = true;

            // The old refresh token is revoked only when one exists, and only after the new token
            // has been stored and accepted.
            if (!string.IsNullOrWhiteSpace(v1UserToken.RefreshToken))
            {
                await this.userTokenEndpointService.RevokeRefreshTokenAsync(v1UserToken, new UserTokenRequestParameters()).ConfigureAwait(false);
            }
        }

        private async Task RefreshTokenAsync(CookieValidatePrincipalContext context,
            UserToken userToken,
            string resource)
        {
            if (string.IsNullOrWhiteSpace(userToken.RefreshToken))
            {
                this.logger.LogInformation("Access token has expired. No refresh token available. Rejecting principal.");
                context.RejectPrincipal();
                return;
            }

            // The refresh token is the synchronization key, and the resource from the OIDC options
            // is sent with the refresh request.
            var refreshResult = await this.userSync.SynchronizeAsync(
                    userToken.RefreshToken,
                    () => this.userTokenEndpointService.RefreshAccessTokenAsync(
                        userToken,
                        new UserTokenRequestParameters
                        {
                            Resource = resource,
                        },
                        context.HttpContext.RequestAborted))
                .ConfigureAwait(false);

            if (refreshResult.IsError)
            {
                this.logger.LogInformation("Token refresh failed. Rejecting principal. Error: {Error}", refreshResult.Error);
                context.RejectPrincipal();
                return;
            }
            
            // The principal is kept and only the stored tokens change; ShouldRenew writes them
            // into a reissued cookie.
            var refreshedToken = new UserToken
            {
                AccessToken = refreshResult.AccessToken,
                RefreshToken = refreshResult.RefreshToken,
                Expiration = refreshResult.Expiration,
            };
            context.Properties.StoreUserToken(refreshedToken);
            context.ShouldRenew = true;
        }
    }
}
