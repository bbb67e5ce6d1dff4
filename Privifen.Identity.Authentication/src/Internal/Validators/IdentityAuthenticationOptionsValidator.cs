/*
 * Validates the global authentication options, requiring a non-blank AppId and an Authority that
 * parses as an absolute URI. Checks run in that order and the first failure is returned.
 */
using System;

using Privifen.Identity.Authentication.Options;

using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.Extensions.Options;

namespace Privifen.Identity.Authentication.Internal.Validators;

/// <summary>
/// Represents a options validator for <see cref="IdentityAuthenticationOptions"/>.
/// </summary>
internal class IdentityAuthenticationOptionsValidator : IValidateOptions<IdentityAuthenticationOptions>
{
    /// <inheritdoc />
    public ValidateOptionsResult Validate(string name, IdentityAuthenticationOptions options)
    {
        if (string.IsNullOrWhiteSpace(options.AppId))
            return ValidateOptionsResult.Fail($"{nameof(options.AppId)} is required.");

        if (string.IsNullOrWhiteSpace(options.Authority))
            return ValidateOptionsResult.Fail($"{nameof(options.Authority)} is required.");

        // A host name given without a scheme is not an absolute URI and fails.
        if (!Uri.TryCreate(options.Authority, UriKind.Absolute, out _))
            return ValidateOptionsResult.Fail($"{nameof(options.Authority)} must be a valid absolute URI.");

        return ValidateOptionsResult.Success;
    }
}
