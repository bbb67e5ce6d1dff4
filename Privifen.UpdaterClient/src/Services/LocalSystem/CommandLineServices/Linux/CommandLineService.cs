using Privifen.UpdaterClient.Models;
using System.Diagnostics;

namespace Privifen.UpdaterClient.Services.LocalSystem.CommandLineServices.Linux
{
    /// <summary>
    /// Implements <see cref="ICommandLineService"/> for Linux.
    /// </summary>
    public class CommandLineService : ICommandLineService
    {
        /// <summary>
        /// Initializes a new instance of <see cref="CommandLineService"/>
        /// </summary>
        public CommandLineService() { }

        /// <summary>
        /// Runs a command from a bash terminal.
        /// </summary>
        /// <param name="command">The command to be run.</param>
        /// <param name="cancellationToken">The cancellation token to observe.</param>
        /// <param name="throwOnNonZeroExitCode">Whether an exception should be thrown if the process' exit code is not 0.</param>
        /// <returns>The output, error output and exit code of the command.</returns>
        /// <exception cref="Exception">The command returned a non-zero exit code.</exception>
        public async Task<CommandLineResponse> RunCommandAsync(string command, CancellationToken cancellationToken, bool throwOnNonZeroExitCode = true)
        {
            CommandLineResponse response = new CommandLineResponse();

            using var process = new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    FileName = "/bin/bash",
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    Arguments = "-c \"" + command + "\""
                }
            };
            process.Start();

            var standardError = process.StandardError.ReadToEndAsync(cancellationToken);
            response.StandardOutput = await process.StandardOutput.ReadToEndAsync(cancellationToken);
            response.StandardError = await standardError;

            await process.WaitForExitAsync(cancellationToken);

            response.ExitCode = process.ExitCode;

            if (response.ExitCode != 0 && throwOnNonZeroExitCode)
            {
                throw new Exception($"Error executing command '{command}' ExitCode: [{response.ExitCode}] Error message: [{response.StandardError}]");
            }

            return response;
        }
    }
}
