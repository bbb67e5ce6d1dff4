/*
 * Entry point that registers the configured app and returns success or failure as a result object.
 */
using Privifen.Identity.AppRegistration.Models;
using System.Threading;
using System.Threading.Tasks;

namespace Privifen.Identity.AppRegistration.Abstractions;

public interface IIdentityAppRegistrant
{
    Task<ApplicationRegistrationResult> RegisterAsync(CancellationToken cancellationToken);
}
