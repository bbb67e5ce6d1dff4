/*
 * Resolves the secret provider named by RegistrationSecretProviderType from the container and
 * wraps its outcome in a Result, so IdentityAppRegistrant never catches provider errors. Four
 * cases come back as failures: the type is not registered, the type does not implement
 * IIdentityAppRegistrationSecretProvider, the provider throws, or the secret is blank.
 */
using Privifen.Identity.AppRegistration.Abstractions;
using Privifen.Identity.Communication.Internal;
using Microsoft.Extensions.Options;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Privifen.Identity.AppRegistration.Internal.SecretProviders;

internal class IdentityAppRegistrationSecretFacade : IIdentityAppRegistrationSecretFacade
{
    private readonly IServiceProvider serviceProvider;
    private readonly IOptions<ApplicationRegistrationOptions> optionsAccessor;

    public IdentityAppRegistrationSecretFacade(
        IServiceProvider serviceProvider,
        IOptions<ApplicationRegistrationOptions> optionsAccessor)
    {
        this.serviceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
        this.optionsAccessor = optionsAccessor ?? throw new ArgumentNullException(nameof(optionsAccessor));
    }

    public async Task<Result<string, Exception>> GetSecretAsync(CancellationToken cancellationToken)
    {
        // Resolved on every call. AddIdentityApplicationRegistration registers both built-in kinds
        // as singletons; any other type must be registered by the caller.
        var secretProvider = serviceProvider.GetService(optionsAccessor.Value.RegistrationSecretProviderType);
        if (secretProvider is null)
        {
            return new InvalidOperationException($"Could not find registration secret provider of type {optionsAccessor.Value.RegistrationSecretProviderType.FullName} in dependency injection container."
                + $"Did you forget to register {optionsAccessor.Value.RegistrationSecretProviderType.FullName}?");
        }

        if (secretProvider is not IIdentityAppRegistrationSecretProvider typedSecretProvider)
        {
            return new InvalidOperationException($"Registration secret provider of type {secretProvider.GetType().FullName} does not implement {typeof(IIdentityAppRegistrationSecretProvider).FullName}.");
        }

        string secret;
        try
        {
            secret = await typedSecretProvider.GetSecretAsync(cancellationToken)
                .ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // Any exception, cancellation included, becomes the result's Error through the
            // implicit conversion.
            return ex;
        }

        if (string.IsNullOrWhiteSpace(secret))
        {
            // This check also covers custom providers, which may return a blank value instead of
            // throwing.
            return new InvalidOperationException($"Registration secret provider of type {secretProvider.GetType().FullName} returned a null, empty, or white-space secret.");
        }

        return secret;
    }
}
