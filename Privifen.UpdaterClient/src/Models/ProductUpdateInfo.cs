/*
 * Product Id and name with the available and installed version strings, all as plain text.
 */
namespace Privifen.UpdaterClient.Models
{
    public class ProductUpdateInfo
    {
        public string ProductId { get; set; }
        public string ProductName { get; set; }
        public string AvailableVersion { get; set; }
        public string InstalledVersion { get; set; }
    }
}
