/*
 * Validates the OIDC-cookie options in a fixed order: AppId, then Authority presence and
 * absolute-URI form, then the Oidc and Cookie sub-objects, then the session cookie name and path.
 * The first failing check returns its message and the rest are skipped. The options name argument
 * is not consulted.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Privifen.Identity.Authentication.Options;

using Microsoft.Extensions.Options;

namespace Privifen.Identity.Authentication.Internal.Validators;

/// <summary>
/// Represents a options validator for <see cref="IdentityAuthenticationOidcCookieOptions"/>.
/// </summary>
internal class IdentityAuthenticationOidcCookieOptionsValidator : IValidateOptions<IdentityAuthenticationOidcCookieOptions>
{
    /// <inheritdoc />
    public ValidateOptionsResult Validate(string name, IdentityAuthenticationOidcCookieOptions options)
    {
        if (string.IsNullOrWhiteSpace(options.AppId))
            return ValidateOptionsResult.Fail($"{nameof(options.AppId)} is required.");

        if (string.IsNullOrWhiteSpace(options.Authority))
            return ValidateOptionsResult.Fail($"{nameof(options.Authority)} is required.");

        if (!Uri.TryCreate(options.Authority, UriKind.Absolute, out _))
            return ValidateOptionsResult.Fail($"{nameof(options.Authority)} must be a valid absolute URI.");

        var oidc = nameof(options.Oidc);
        // Oidc and Cookie start as new instances, so they are null here only if set to null after
        // construction. Checking them first keeps the Cookie member reads below from throwing.
        if (options.Oidc is null)
            return ValidateOptionsResult.Fail($"{oidc} is required.");

        var cookie = nameof(options.Cookie);
        if (options.Cookie is null)
            return ValidateOptionsResult.Fail($"{cookie} is required.");

        // The cookie options type marks the name and path as optional, but this validator requires
        // both to be non-blank.
        if (string.IsNullOrWhiteSpace(options.Cookie.SessionCookieName))
            return ValidateOptionsResult.Fail($"{cookie}.{nameof(options.Cookie.SessionCookieName)} is required.");

        if (string.IsNullOrWhiteSpace(options.Cookie.SessionCookiePath))
            return ValidateOptionsResult.Fail($"{cookie}.{nameof(options.Cookie.SessionCookiePath)} is required.");

        return ValidateOptionsResult.Success;
    }
}
