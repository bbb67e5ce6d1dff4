/*
 * Adjusts the OpenID Connect sign-in flow. It sends the configured resource when the authorization
 * code is redeemed, and answers AJAX challenges with 401 instead of a redirect. It also deletes
 * the correlation and nonce cookies carried by the incoming request when a remote sign-in starts
 * and again when it ends, whether it succeeds or fails.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

using Privifen.Identity.Authentication.Internal.Extensions;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.OpenIdConnect;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using Microsoft.Net.Http.Headers;

namespace Privifen.Identity.Authentication.Internal.Events
{
    internal class IdentityAuthenticationOidcEvents
        : OpenIdConnectEvents
    {
        private readonly string oidcSchemeName;
        private readonly IOptionsMonitor<OpenIdConnectOptions> oidcOptionsMonitor;

        public IdentityAuthenticationOidcEvents(
                string oidcSchemeName,
                IOptionsMonitor<OpenIdConnectOptions> oidcOptionsMonitor)
        {
            this.oidcSchemeName = oidcSchemeName ?? throw new ArgumentNullException(nameof(oidcSchemeName));
            this.oidcOptionsMonitor = oidcOptionsMonitor ?? throw new ArgumentNullException(nameof(oidcOptionsMonitor));
        }

        public override Task RedirectToIdentityProvider(RedirectContext context)
        {
            DeleteIncomingRequestAuthFlowCookies(context.HttpContext);

            if (!context.HttpContext.IsAjaxRequest())
            {
                return Task.CompletedTask;
            }

            // For AJAX requests the redirect becomes a bare 401. Removing Set-Cookie drops every
            // cookie header written so far in this response, including the deletions above, and
            // HandleResponse stops the handler from sending its own redirect.
            context.Response.StatusCode = (int) HttpStatusCode.Unauthorized;
            context.Response.Headers.Remove(HeaderNames.Location);
            context.Response.Headers.Remove(HeaderNames.SetCookie);
            context.HandleResponse();

            return Task.CompletedTask;
        }

        public override Task AuthorizationCodeReceived(AuthorizationCodeReceivedContext context)
        {
            var oidcOptions = this.oidcOptionsMonitor.Get(this.oidcSchemeName);
            // Adds the resource from the current named options to the authorization code
            // redemption request.
            context.TokenEndpointRequest.Resource = oidcOptions.Resource;
            return Task.CompletedTask;
        }

        public override Task TicketReceived(TicketReceivedContext context)
        {
            DeleteIncomingRequestAuthFlowCookies(context.HttpContext);
            return Task.CompletedTask;
        }

        public override Task RemoteFailure(RemoteFailureContext context)
        {
            DeleteIncomingRequestAuthFlowCookies(context.HttpContext);
            return Task.CompletedTask;
        }

        private void DeleteIncomingRequestAuthFlowCookies(HttpContext httpContext)
        {
            var oidcOptions = this.oidcOptionsMonitor.Get(this.oidcSchemeName);
            var correlationCookie = oidcOptions.CorrelationCookie;
            var correlationCookieOptions = correlationCookie.Build(httpContext, DateTimeOffset.UtcNow);
            // Names are matched by prefix because each flow's cookie name carries a suffix after
            // the configured name. Deleting with options built from the same cookie builder keeps
            // path and domain equal, so the browser drops the cookie.
            foreach (var correlationCookieName in httpContext.Request.Cookies
                .Where(kvp => kvp.Key.StartsWith(correlationCookie.Name))
                .Select(kvp => kvp.Key))
            {
                httpContext.Response.Cookies.Delete(correlationCookieName, correlationCookieOptions);
            }

            // Nonce cookies are removed the same way, using their own builder and name prefix.
            var nonceCookie = oidcOptions.NonceCookie;
            var nonceCookieOptions = nonceCookie.Build(httpContext, DateTimeOffset.UtcNow);
            foreach (var nonceCookieName in httpContext.Request.Cookies
                .Where(kvp => kvp.Key.StartsWith(nonceCookie.Name))
                .Select(kvp => kvp.Key))
            {
                httpContext.Response.Cookies.Delete(nonceCookieName, nonceCookieOptions);
            }
        }
    }
}
