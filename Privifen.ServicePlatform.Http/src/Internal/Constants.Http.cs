using System.Xml.Linq;

namespace Privifen.ServicePlatform.Http.Internal;

/// <summary>
/// Provides constants used by Privifen.ServicePlatform.Http.
/// </summary>
internal static partial class Constants
{
    /// <summary>
    /// Defines masks for <see cref="System.Net.Http.Headers.HttpHeaders"/> name strings.
    /// </summary>
    public static class HttpHeaders
    {
        /// <summary>
        /// The name of the authorization header.
        /// </summary>
        public const string Authorization = "Authorization";

        /// <summary>
        /// The name of the cookie header.
        /// </summary>
        public const string Cookie = "Cookie";

        /// <summary>
        /// The name of the set cookie header.
        /// </summary>
        public const string SetCookie = "Set-Cookie";

        /// <summary>
        /// The name of the Content-Security-Policy header.
        /// </summary>
        public const string ContentSecurityPolicy = "Content-Security-Policy";

        /// <summary>
        /// The name of the Content-Security-Policy-Report-Only header.
        /// </summary>
        public const string ContentSecurityPolicyReportOnly = "Content-Security-Policy-Report-Only";

        /// <summary>
        /// The name of the "X-Fusion-Org" header.
        /// </summary>
        public const string XFusionOrgHeaderName = "X-Fusion-Org";

        /// <summary>
        /// The name of the "X-Fusion-Id" header.
        /// </summary>
        public const string XFusionIdHeaderName = "X-Fusion-Id";

        /// <summary>
        /// The name of the "Slug" header.
        /// </summary>
        public const string SlugHeaderName = "Slug";
    }

    /// <summary>
    /// Defines masks for <see cref="System.Net.Mime.MediaTypeNames"/> strings.
    /// </summary>
    public static class MediaTypeNames
    {
        /// <summary>
        /// The name of the Atom entry media type.
        /// </summary>
        public const string AtomEntry = "application/atom+xml;type=entry";
    }
}
