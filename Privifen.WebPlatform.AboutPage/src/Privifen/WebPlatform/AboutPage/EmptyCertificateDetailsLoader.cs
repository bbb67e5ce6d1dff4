using System.Threading;
using System.Threading.Tasks;

namespace Privifen.WebPlatform.AboutPage
{
    /// <summary>
    /// A certificate loader that just returns no certificate details
    /// </summary>
    public class EmptyCertificateDetailsLoader : ICertificateDetailsLoader
    {
        public Task<CertificateDetails?> LoadCertificateDetails(CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();

            // Returning null serializes certificateDetails as null; a later
            // ICertificateDetailsLoader registration replaces this default.
            return Task.FromResult<CertificateDetails?>(null);
        }
    }
}
