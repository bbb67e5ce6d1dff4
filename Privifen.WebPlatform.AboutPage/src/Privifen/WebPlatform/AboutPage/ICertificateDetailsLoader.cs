using System.Threading;
using System.Threading.Tasks;

namespace Privifen.WebPlatform.AboutPage
{
    /// <summary>
    /// Loads details about certificates bound to this server based on known endpoints
    /// </summary>
    public interface ICertificateDetailsLoader
    {
        /// <summary>
        /// Load certificate details for endpoints
        /// </summary>
        /// <param name="ct">Cancellation Token</param>
        /// <returns>Task that resolves when complete. Details are presented within this tasks CertificateDetails objects</returns>
        Task<CertificateDetails?> LoadCertificateDetails(CancellationToken ct);
    }
}
