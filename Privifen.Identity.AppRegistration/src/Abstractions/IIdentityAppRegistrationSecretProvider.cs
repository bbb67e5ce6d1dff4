/*
 * Source of the secret that the facade exchanges for a registration access token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Privifen.Identity.AppRegistration.Abstractions;

public interface IIdentityAppRegistrationSecretProvider
{
    Task<string> GetSecretAsync(CancellationToken cancellationToken);
}
