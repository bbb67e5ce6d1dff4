/*
 * A single async hook for adding claims to an authenticated identity.
 */
using System.Threading.Tasks;

namespace Privifen.Identity.Authentication.Models;

public interface IClaimsExtender
{
    Task ExtendAsync(ClaimsExtensionContext context);
}
