/*
 * Holds the protected, Base64-encoded machine password that is stored as JSON.
 */
using System.Text.Json.Serialization;

namespace Privifen.UpdaterClient.Models
{
    internal sealed class MachineConfig
    {
        [JsonPropertyName("machineData")]
        public string MachineData { get; set; }
    }
}
