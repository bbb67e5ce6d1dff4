/*
 * Validates the JWT bearer options when they are resolved. It checks AppId, then whether Authority
 * is present and well formed, then EventsType, and returns the first failure it finds. The options
 * name argument is not used.
 */
using System;

using Privifen.Identity.Authentication.Options;

using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.Extensions.Options;

namespace Privifen.Identity.Authentication.Internal.Validators;

/// <summary>
/// Represents a options validator for <see cref="IdentityAuthenticationJwtBearerOptions"/>.
/// </summary>
internal class IdentityAuthenticationJwtBearerOptionsValidator : IValidateOptions<IdentityAuthenticationJwtBearerOptions>
{
    /// <inheritdoc />
    public ValidateOptionsResult Validate(string name, IdentityAuthenticationJwtBearerOptions options)
    {
        if (string.IsNullOrWhiteSpace(options.AppId))
            return ValidateOptionsResult.Fail($"{nameof(options.AppId)} is required.");

        if (string.IsNullOrWhiteSpace(options.Authority))
            return ValidateOptionsResult.Fail($"{nameof(options.Authority)} is required.");

        // A relative value such as a bare path fails here; only absolute URIs pass.
        if (!Uri.TryCreate(options.Authority, UriKind.Absolute, out _))
            return ValidateOptionsResult.Fail($"{nameof(options.Authority)} must be a valid absolute URI.");

        // A null EventsType passes, while a set one must be JwtBearerEvents or a subclass of it.
        if (options.EventsType is not null && !options.EventsType.IsAssignableTo(typeof(JwtBearerEvents)))
            return ValidateOptionsResult.Fail($"{nameof(options.EventsType)} must extend {nameof(JwtBearerEvents)} if specified.");

        return ValidateOptionsResult.Success;
    }
}
