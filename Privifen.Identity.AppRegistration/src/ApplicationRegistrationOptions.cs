using Privifen.Identity.AppRegistration.Internal.SecretProviders;
using Privifen.Identity.AppRegistration.Models;
using System;

namespace Privifen.Identity.AppRegistration;

/// <summary>
/// Bound from the Identity:AppRegistration section and checked by
/// ApplicationRegistrationOptionsValidator. RegistrationSecret is read only by the Options kind
/// provider. The provider type must be registered in the container under that exact type.
/// </summary>
public class ApplicationRegistrationOptions
{
    /// <summary>
    /// Desired name to be used in configuration files
    /// </summary>
    public const string ConfigurationSectionName = "Identity:AppRegistration";

    /// <summary>
    /// Secret issued by IdentityServer used to call dynamic app registration endpoints.
    /// </summary>
    public string? RegistrationSecret { get; set; } = null;

    /// <summary>
    /// Specification of dynamic application registration to register at startup.
    /// </summary>
    public ApplicationRegistrationInfo App { get; set; } = new();

    /// <summary>
    /// Concrete type of <see cref="Abstractions.IIdentityAppRegistrationSecretProvider"/> used to obtain <see cref="RegistrationSecret"/>.
    /// </summary>
    public Type RegistrationSecretProviderType { get; set; } = AppRegistrationConstants.RegistrationSecretProviderKinds.Options;
}
