using System.Diagnostics.CodeAnalysis;

namespace Privifen.WebPlatform.AboutPage
{
    /// <summary>
    /// Null means unset; DisallowNull makes the nullable analyzer warn when null is assigned.
    /// </summary>
    public sealed class CertificateDetails
    {
        /// <summary>
        /// Hostname of the server endpoint
        /// </summary>
        /// <remarks>This is typically "machineName.domainName.extension"</remarks>
        public string? ServerEndpoint { get; [param: DisallowNull] set; }

        /// <summary>
        /// Thumbprint of the certificate utilized
        /// </summary>
        public string? Thumbprint { get; [param: DisallowNull] set; }
    }
}
