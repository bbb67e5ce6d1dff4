using System;
using System.Text.Json.Serialization;

namespace Privifen.UpdaterClient.Models
{
    /// <summary>
    /// Representation of the updater client config file.
    /// </summary>
    public class UpdaterClientConfig
    {
        /// <summary>
        /// The Id which identifies this client in the updater system.
        /// </summary>
        [JsonInclude]
        public Guid ClientId;

        /// <summary>
        /// The uri for the device updater service.
        /// </summary>
        [JsonInclude]
        public Uri DeviceUpdaterServiceUri;
    }
}
