/*
 * Fluent builder that wraps an AuthenticationBuilder and adds OIDC-plus-cookie and JWT-bearer
 * schemes. Each method returns the builder so calls can be chained. The shorter overloads leave
 * out the options callback.
 */
using System;

using Privifen.Identity.Authentication.Options;

using Microsoft.AspNetCore.Authentication;

namespace Privifen.Identity.Authentication.Extensions;

public interface IIdentityAuthenticationBuilder
{
    public AuthenticationBuilder Builder { get; }

    /// <summary>
    /// Registers three related scheme names together: the OIDC challenge scheme, the cookie sign-in
    /// scheme and a forward scheme for machine callers.
    /// </summary>
    IIdentityAuthenticationBuilder AddObdeniaOidcCookie(
        string oidcSchemeName,
        string cookieSchemeName,
        string machineForwardSchemeName
        );

    IIdentityAuthenticationBuilder AddObdeniaOidcCookie(
        string oidcSchemeName,
        string cookieSchemeName,
        string machineForwardSchemeName,
        Action<
            IdentityAuthenticationOidcCookieOptions,
            IServiceProvider
            >? configureOptions
        );

    IIdentityAuthenticationBuilder AddObdeniaJwtBearer(
        string schemeName
        );

    IIdentityAuthenticationBuilder AddObdeniaJwtBearer(
        string schemeName,
        Action<
            IdentityAuthenticationJwtBearerOptions,
            IServiceProvider
            >? configureOptions
        );
}
