using Microsoft.Extensions.Options;

namespace Privifen.Identity.Communication.Authentication.Validation;

/// <summary>
/// Represents a options validator for <see cref="IdentityCommunicationBuilderOptions"/>.
/// </summary>
internal class IdentityCommunicationBuilderOptionsValidator : IValidateOptions<IdentityCommunicationBuilderOptions>
{
    /// <inheritdoc />
    public ValidateOptionsResult Validate(string? name, IdentityCommunicationBuilderOptions options)
    {
        // The authority may be left unset here; clients that send tokens are checked for one.
        if (options.Authentication.Authority is not null && !Uri.TryCreate(options.Authentication.Authority, UriKind.Absolute, out _))
            return ValidateOptionsResult.Fail($"{nameof(options.Authentication)}.{nameof(options.Authentication.Authority)} must be a valid absolute URI.");

        return ValidateOptionsResult.Success;
    }
}
