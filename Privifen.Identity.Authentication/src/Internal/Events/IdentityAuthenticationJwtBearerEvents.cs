/*
 * Wraps a JwtBearerEvents instance and, before bearer validation, swaps an old-format token for an
 * upgraded one through token exchange. MessageReceived reads the bearer token without validating
 * it and lets tokens with version major 2 or more pass untouched. Any older token is validated and
 * exchanged, and context.Token is set so the handler validates the upgraded token instead of the
 * header value. The other events go to the inner instance when one was given, and to the base
 * behaviour otherwise.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Duende.AccessTokenManagement;
using Duende.AccessTokenManagement.OpenIdConnect;

using Privifen.Identity.Authentication.Internal.Extensions;
using Privifen.Identity.Authentication.Internal.Validators;
using Privifen.Identity.Authentication.Options;
using Privifen.Identity.Communication.Authentication;
using Privifen.Identity.Communication.Authentication.TokenExchange;
using Privifen.Identity.Communication.Authentication.TokenExchange.Models;
using Privifen.Identity.Communication.Claims;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace Privifen.Identity.Authentication.Internal.Events
{
    internal class IdentityAuthenticationJwtBearerEvents
        : JwtBearerEvents
    {
        /// <summary>
        /// Client name passed to the token exchange management service, formed from the full type
        /// name followed directly by Client.
        /// </summary>
        internal static readonly string ClientName = $"{typeof(IdentityAuthenticationJwtBearerEvents).FullName}Client";
        /// <summary>
        /// One shared handler, used only to parse incoming tokens without validating them.
        /// </summary>
        private static readonly JsonWebTokenHandler JsonWebTokenHandler = new JsonWebTokenHandler();

        private readonly ITokenExchangeTokenManagementService tokenExchangeTokenManagementService;
        private readonly ITokenValidator tokenValidator;
        private readonly IdentityAuthenticationJwtBearerOptions options;
        /// <summary>
        /// May be null; every use below checks for that.
        /// </summary>
        private readonly JwtBearerEvents innerEvents;

        public IdentityAuthenticationJwtBearerEvents(
            ITokenExchangeTokenManagementService tokenExchangeTokenManagementService,
            ITokenValidator tokenValidator,
            IdentityAuthenticationJwtBearerOptions options,
            JwtBearerEvents innerEvents)
        {
            this.tokenExchangeTokenManagementService = tokenExchangeTokenManagementService ?? throw new ArgumentNullException(nameof(tokenExchangeTokenManagementService));
            this.tokenValidator = tokenValidator ?? throw new ArgumentNullException(nameof(tokenValidator));
            this.options = options ?? throw new ArgumentNullException(nameof(options));
            this.innerEvents = innerEvents;

            // Copying the inner delegates makes the base On* properties match the inner instance
            // when one is set.
            if (this.innerEvents is not null)
            {
                this.OnAuthenticationFailed = this.innerEvents.OnAuthenticationFailed;
                this.OnForbidden = this.innerEvents.OnForbidden;
                this.OnMessageReceived = this.innerEvents.OnMessageReceived;
                this.OnTokenValidated = this.innerEvents.OnTokenValidated;
                this.OnChallenge = this.innerEvents.OnChallenge;
            }
        }
        public override async Task AuthenticationFailed(AuthenticationFailedContext context)
        {
            if (this.innerEvents is not null)
            {
                await this.innerEvents.AuthenticationFailed(context).ConfigureAwait(false);
            }

            // If the inner handler has not chosen an outcome, the failure is recorded with the
            // original exception.
            if (context.Result is null)
            {
                context.Fail(context.Exception);
            }
        }

        public override Task Forbidden(ForbiddenContext context)
        {
            return this.innerEvents is null ? base.Forbidden(context) : this.innerEvents.Forbidden(context);
        }

        public override async Task MessageReceived(MessageReceivedContext context)
        {
            // Without an exchange, the wrapped MessageReceived runs on the request as it came.
            if (!context.HttpContext.IsBearerRequest())
            {
                await (this.innerEvents?.MessageReceived(context) ?? Task.CompletedTask).ConfigureAwait(false);
                return;
            }

            // The raw token is the header parameter; the null-forgiving operator relies on the
            // bearer check above.
            var token = context.HttpContext.GetRequestAuthenticationHeaderValue().Parameter!;

            // Parsing reads the claims without checking the signature, and a value that is not a
            // JWT makes this call throw.
            var jwtToken = IdentityAuthenticationJwtBearerEvents.JsonWebTokenHandler.ReadJsonWebToken(token);
            // Version 2 and later tokens go to the inner handler unchanged and are validated as
            // sent.
            if (jwtToken.Claims.GetVersion().Major >= 2)
            {
                await (this.innerEvents?.MessageReceived(context) ?? Task.CompletedTask).ConfigureAwait(false);
                return;
            }

            // The old token is validated against this scheme's bearer options; an invalid one
            // throws and fails authentication.
            var v1ValidationResult = await this.tokenValidator.ValidateV1TokenAsync(
                    token,
                    context.Options,
                    context.HttpContext.RequestAborted)
                .ConfigureAwait(false);

            if (!v1ValidationResult.IsValid)
            {
                throw new SecurityTokenValidationException(
                    "Token validation failed for V1 token.",
                    v1ValidationResult.Exception);
            }

            // The client id falls back to fusion.client when the token has no client_id claim.
            // Unlike the cookie path, the scope here is only openid.
            var requestParams = new TokenExchangeTokenRequestParameters(
                jwtToken.Claims.TryGetV1Subject(),
                resource: new ObdeniaResource(this.options.AppId).Value,
                subjectToken: token,
                subjectActor: jwtToken.Claims.FirstOrDefault(c => c.Type == "act")?.Value,
                scope: "openid",
                requestedTokenType: TokenExchangeTokenTypeIdentifier.VersionUpgradeAccessToken,
                clientId: jwtToken.Claims.FirstOrDefault(c => c.Type == "client_id")?.Value ?? "fusion.client");
            var tokenRequestResult = await this.tokenExchangeTokenManagementService.GetAccessTokenAsync(
                    ClientName,
                    requestParams,
                    context.HttpContext.RequestAborted)
                .ConfigureAwait(false);
            if (tokenRequestResult.Failed)
            {
                throw new InvalidOperationException("Could not upgrade token.", tokenRequestResult.Error);
            }

            // The JwtBearer handler validates context.Token when it is set, so from here on the
            // upgraded token replaces the header value.
            context.Token = tokenRequestResult.Value.AccessToken;

            if (this.innerEvents is not null)
            {
                // The inner MessageReceived runs after the exchange and sees the upgraded token in
                // context.Token.
                await this.innerEvents.MessageReceived(context).ConfigureAwait(false);
            }
        }

        public override Task TokenValidated(TokenValidatedContext context)
        {
            return this.innerEvents is null ? base.TokenValidated(context) : this.innerEvents.TokenValidated(context);
        }

        public override Task Challenge(JwtBearerChallengeContext context)
        {
            return this.innerEvents is null ? base.Challenge(context) : this.innerEvents.Challenge(context);
        }
    }
}
