/*
 * Checks ApplicationRegistrationOptions when the options system builds them, so a missing or
 * malformed registration spec surfaces as an OptionsValidationException. Checks run in a fixed
 * order and return only the first failure. The order is: provider type, App, App's four required
 * strings, base URIs, UserId, and then the optional UserInterface block.
 */
using Microsoft.Extensions.Options;
using System;
using System.Linq;

namespace Privifen.Identity.AppRegistration.Internal;

internal class ApplicationRegistrationOptionsValidator : IValidateOptions<ApplicationRegistrationOptions>
{
    /// <summary>
    /// The options name is ignored, so every named instance gets the same rules. Example: if
    /// NameIdentifier and Secret are both blank, only the NameIdentifier message is returned; once
    /// that is fixed, the Secret message appears on the next run.
    /// </summary>
    public ValidateOptionsResult Validate(string? name, ApplicationRegistrationOptions options)
    {
        if (options.RegistrationSecretProviderType is null)
        {
            return ValidateOptionsResult.Fail($"RegistrationSecretProviderType is required.");
        }

        string appPropertyName = $"App";
        if (options.App is null)
        {
            return ValidateOptionsResult.Fail($"{appPropertyName} is required.");
        }

        if (string.IsNullOrWhiteSpace(options.App.NameIdentifier))
        {
            return ValidateOptionsResult.Fail($"{appPropertyName}.{nameof(options.App.NameIdentifier)} is required.");
        }

        if (string.IsNullOrWhiteSpace(options.App.Secret))
        {
            return ValidateOptionsResult.Fail($"{appPropertyName}.{nameof(options.App.Secret)} is required.");
        }

        if (string.IsNullOrWhiteSpace(options.App.DisplayName))
        {
            return ValidateOptionsResult.Fail($"{appPropertyName}.{nameof(options.App.DisplayName)} is required.");
        }

        if (string.IsNullOrWhiteSpace(options.App.Description))
        {
            return ValidateOptionsResult.Fail($"{appPropertyName}.{nameof(options.App.Description)} is required.");
        }

        // note that IdentityServer generally requires this to be an absolute URI anyway internally,
        // but if a relative URI is passed in, it will be registered and then failures will occur
        // when the IdentityServer discovery endpoint attempts to construct the default redirect
        // URIs from the base address.
        if (!Uri.TryCreate(options.App.PrimaryBaseUri, UriKind.RelativeOrAbsolute, out var uri)
            || !uri.IsAbsoluteUri)
        {
            // A null value fails TryCreate, and a bare path such as "apps/x" parses as relative,
            // so both cases end up here.
            return ValidateOptionsResult.Fail($"{appPropertyName}.{nameof(options.App.PrimaryBaseUri)} is required and must be an absolute URI.");
        }

        // A null set passes through the ?? false, and an empty set passes as well. A single
        // relative entry fails the whole set.
        if (options.App.AdditionalBaseUris?.Any(uri => !Uri.TryCreate(uri, UriKind.RelativeOrAbsolute, out var additionalUri) || !additionalUri.IsAbsoluteUri) ?? false)
        {
            return ValidateOptionsResult.Fail($"{appPropertyName}.{nameof(options.App.AdditionalBaseUris)} must contain all absolute URIs.");
        }

        // Guid.Empty is ApplicationRegistrationInfo's default, so a UserId that was never set
        // lands here.
        if (options.App.UserId == Guid.Empty)
        {
            return ValidateOptionsResult.Fail($"{appPropertyName}.{nameof(options.App.UserId)} is required and cannot be empty Guid.");
        }

        // UserInterface is optional. When it is present, its default values already satisfy the
        // three checks below.
        if (options.App.UserInterface != null)
        {
            string userInterfacePropertyName = $"{appPropertyName}.{nameof(options.App.UserInterface)}";
            if (string.IsNullOrWhiteSpace(options.App.UserInterface.InitiateLoginPath))
            {
                return ValidateOptionsResult.Fail($"{userInterfacePropertyName}.{nameof(options.App.UserInterface.InitiateLoginPath)} is required.");
            }

            // Count is never negative, so this amounts to a null-or-empty check on the set.
            if (options.App.UserInterface.RedirectPaths is null || options.App.UserInterface.RedirectPaths.Count <= 0)
            {
                return ValidateOptionsResult.Fail($"{userInterfacePropertyName}.{nameof(options.App.UserInterface.RedirectPaths)} is required and must contain at least one path.");
            }

            if (options.App.UserInterface.PostLogoutRedirectPaths is null || options.App.UserInterface.PostLogoutRedirectPaths.Count <= 0)
            {
                return ValidateOptionsResult.Fail($"{userInterfacePropertyName}.{nameof(options.App.UserInterface.PostLogoutRedirectPaths)} is required and must contain at least one path.");
            }
        }

        // Success is reached only after every check above has passed.
        return ValidateOptionsResult.Success;
    }
}
