using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Privifen.UpdaterClient.Services.CredentialServices;

/// <summary>
/// Gets the network credential for connecting to the Fusion server.
/// </summary>
public interface ICredentialService
{
    /// <summary>
    /// Gets the <see cref="NetworkCredential"/> stored locally
    /// </summary>
    public Task<NetworkCredential> GetCredentialAsync(CancellationToken cancellationToken);
}
