namespace Privifen.UpdaterClient.Models
{
    /// <summary>
    /// Response values from running a command line process
    /// </summary>
    public class CommandLineResponse
    {
        /// <summary>
        /// These are public fields, and both strings stay null until assigned.
        /// </summary>
        public int ExitCode;

        public string StandardOutput;

        public string StandardError;
    }
}
