using Microsoft.Extensions.Options;

namespace Privifen.Identity.Communication.Authentication.Validation;

/// <summary>
/// Represents a options validator for <see cref="IdentityCommunicationHttpClientOptions"/>. A client
/// that sends tokens needs an authority and an app id to request them with.
/// </summary>
internal class IdentityCommunicationHttpClientOptionsValidator : IValidateOptions<IdentityCommunicationHttpClientOptions>
{
    /// <inheritdoc />
    public ValidateOptionsResult Validate(string? name, IdentityCommunicationHttpClientOptions options)
    {
        if (options.AuthType == IdentityCommunicationAuthType.None)
            return ValidateOptionsResult.Success;

        string authentication = nameof(options.Authentication);
        if (string.IsNullOrWhiteSpace(options.Authentication.Authority))
            return ValidateOptionsResult.Fail($"{authentication}.{nameof(options.Authentication.Authority)} is required for client '{name}' with {nameof(options.AuthType)} {options.AuthType}.");

        if (!Uri.TryCreate(options.Authentication.Authority, UriKind.Absolute, out _))
            return ValidateOptionsResult.Fail($"{authentication}.{nameof(options.Authentication.Authority)} must be a valid absolute URI.");

        if (string.IsNullOrWhiteSpace(options.Authentication.AppId))
            return ValidateOptionsResult.Fail($"{authentication}.{nameof(options.Authentication.AppId)} is required for client '{name}' with {nameof(options.AuthType)} {options.AuthType}.");

        return ValidateOptionsResult.Success;
    }
}
