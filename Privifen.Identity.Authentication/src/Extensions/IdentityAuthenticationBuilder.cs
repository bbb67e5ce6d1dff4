/*
 * Wraps an AuthenticationBuilder and adds OIDC-cookie and JWT bearer schemes that take AppId,
 * AppSecret and Authority from the shared IdentityAuthenticationOptions. Each overload without an
 * action forwards to the full one with an empty action. The full methods validate their arguments,
 * then pass a wrapper action to the AuthenticationBuilder extension of the same name. When the
 * scheme options are built, the wrapper resolves the shared options, copies the three values and
 * only then runs the caller's action, so the caller can override any of them. Each method returns
 * this for chaining.
 */
using System;
using Privifen.Identity.Authentication.Options;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace Privifen.Identity.Authentication.Extensions;

/// <summary>Internal implementation of <see cref="IIdentityAuthenticationBuilder"/>.</summary>
internal class IdentityAuthenticationBuilder : IIdentityAuthenticationBuilder
{
    #region Constructors

    public IdentityAuthenticationBuilder(AuthenticationBuilder builder)
    {
        // A null builder fails here at construction rather than at the first scheme registration.
        Builder = builder ?? throw new ArgumentNullException(nameof(builder));
    }

    #endregion

    #region Properties

    public AuthenticationBuilder Builder { get; }

    #endregion

    #region Methods

    /// <inheritdoc />
    public IIdentityAuthenticationBuilder AddObdeniaOidcCookie(string oidcSchemeName, string cookieSchemeName, string machineForwardSchemeName)
        => AddObdeniaOidcCookie(oidcSchemeName, cookieSchemeName, machineForwardSchemeName, static (_, _) => {});

    /// <inheritdoc />
    public IIdentityAuthenticationBuilder AddObdeniaOidcCookie(string oidcSchemeName, string cookieSchemeName, string machineForwardSchemeName, Action<IdentityAuthenticationOidcCookieOptions, IServiceProvider> configureOptions)
    {
        // All names and the action are checked before Builder is touched, so bad input throws
        // without registering anything.
        if (string.IsNullOrWhiteSpace(oidcSchemeName))
            throw new ArgumentException("Cannot be null or whitespace.", nameof(oidcSchemeName));
        if (string.IsNullOrWhiteSpace(cookieSchemeName))
            throw new ArgumentException("Cannot be null or whitespace.", nameof(cookieSchemeName));
        if (string.IsNullOrWhiteSpace(machineForwardSchemeName))
            throw new ArgumentException("Cannot be null or whitespace.", nameof(machineForwardSchemeName));

        ArgumentNullException.ThrowIfNull(configureOptions);

        Builder
            .AddObdeniaOidcCookie(oidcSchemeName, cookieSchemeName, machineForwardSchemeName,
                (IdentityAuthenticationOidcCookieOptions options,
                    IServiceProvider sp) =>
                {
                    // Resolved when the scheme options are built, not when the scheme is
                    // registered, so this reads the final shared options, including the steps
                    // queued by later calls. Reading Value also runs any registered
                    // IValidateOptions for the unnamed instance.
                    IdentityAuthenticationOptions authOptions = sp.GetRequiredService<IOptions<IdentityAuthenticationOptions>>().Value;

                    options.AppId = authOptions.AppId;
                    options.AppSecret = authOptions.AppSecret;
                    options.Authority = authOptions.Authority;

                    // Runs after the copy, so values the caller sets replace the inherited AppId,
                    // AppSecret or Authority.
                    configureOptions(options, sp);
                });

        return this;
    }

    /// <inheritdoc />
    public IIdentityAuthenticationBuilder AddObdeniaJwtBearer(string schemeName)
        => AddObdeniaJwtBearer(schemeName, static (_, _) => {});

    /// <inheritdoc />
    public IIdentityAuthenticationBuilder AddObdeniaJwtBearer(string schemeName, Action<IdentityAuthenticationJwtBearerOptions, IServiceProvider> configureOptions)
    {
        if (string.IsNullOrWhiteSpace(schemeName))
            throw new ArgumentException("Cannot be null or whitespace.", nameof(schemeName));

        ArgumentNullException.ThrowIfNull(configureOptions);

        Builder
            .AddObdeniaJwtBearer(schemeName,
                (IdentityAuthenticationJwtBearerOptions options,
                    IServiceProvider sp) =>
                {
                    // Same order as the OIDC-cookie path: shared values are copied first, then the
                    // caller's action can override them.
                    IdentityAuthenticationOptions authOptions = sp.GetRequiredService<IOptions<IdentityAuthenticationOptions>>().Value;

                    options.AppId = authOptions.AppId;
                    options.AppSecret = authOptions.AppSecret;
                    options.Authority = authOptions.Authority;

                    configureOptions(options, sp);
                });

        return this;
    }

    #endregion
}
