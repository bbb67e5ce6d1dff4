/*
 * Default secret source: returns RegistrationSecret straight from the bound options and completes
 * synchronously.
 */
using Privifen.Identity.AppRegistration.Abstractions;
using Microsoft.Extensions.Options;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Privifen.Identity.AppRegistration.Internal.SecretProviders;

internal class OptionsIdentityAppRegistrationSecretProvider: IIdentityAppRegistrationSecretProvider
{
    private readonly IOptions<ApplicationRegistrationOptions> optionsAccessor;

    public OptionsIdentityAppRegistrationSecretProvider(IOptions<ApplicationRegistrationOptions> optionsAccessor)
    {
        this.optionsAccessor = optionsAccessor ?? throw new ArgumentNullException(nameof(optionsAccessor));
    }

    public Task<string> GetSecretAsync(CancellationToken cancellationToken)
    {
        var secret = optionsAccessor.Value.RegistrationSecret;
        // A blank value throws instead of returning. The facade catches that exception and reports
        // it as a failed result.
        if (string.IsNullOrWhiteSpace(secret))
        {
            throw new InvalidOperationException("No RegistrationSecret was found. Did you forget to call AzureAppConfigurationOptions.SelectPrivifenIdentityKeyPrefixes or provide your own implementation of IIdentityAppRegistrationSecretProvider?");
        }

        return Task.FromResult(secret);
    }
}
