/*
 * Declares an internal async contract that yields a secret string, with failures typed as
 * Exception.
 */
using Privifen.Identity.Communication.Internal;


namespace Privifen.Identity.AppRegistration.Internal.SecretProviders;
internal interface IIdentityAppRegistrationSecretFacade
{
	public Task<Result<string, Exception>> GetSecretAsync(CancellationToken cancellationToken);
}
