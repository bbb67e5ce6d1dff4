/*
 * Gives callers the two built-in secret provider types to assign to
 * RegistrationSecretProviderType. Options is the default, and Local reads the Data Protection
 * encrypted file.
 */
using Privifen.Identity.AppRegistration.Internal.SecretProviders;
using System;

namespace Privifen.Identity.AppRegistration
{
    public static class AppRegistrationConstants
    {
        public static class RegistrationSecretProviderKinds
        {
            public static readonly Type Local = typeof(DataProtectionIdentityAppRegistrationSecretProvider);
            public static readonly Type Options = typeof(OptionsIdentityAppRegistrationSecretProvider);
        }
    }
}
