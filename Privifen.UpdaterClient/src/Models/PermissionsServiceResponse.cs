/*
 * Exit code plus captured standard output and error text, defaulting to zero and empty strings.
 */
namespace Privifen.UpdaterClient.Models
{
    public class PermissionsServiceResponse
    {
        public int ExitCode { get; set; } = 0;

        public string StandardOutput { get; set; } = string.Empty;

        public string StandardError { get; set; } = string.Empty;
    }
}
