using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Privifen.WebPlatform.AboutPage
{
    /// <summary>
    /// POCO class defining the page details for about page
    /// </summary>
    public sealed class AboutPageDetails
    {
        /// <summary>
        /// Registered components as defined per "Multiple Components/Version Identification" wiki at time of creation
        /// </summary>
        /// <remarks>
        /// [key] = Component Name
        /// [value] = Version string
        /// </remarks>
        [JsonPropertyName("componentVersions")]
        public Dictionary<string, string> ComponentVersions { get; set; } = new();

        /// <summary>
        /// Certificate details if one is configured off of the webserver host
        /// </summary>
        [JsonPropertyName("certificateDetails")]
        public CertificateDetails? CertificateDetails { get; set; }
    }
}
