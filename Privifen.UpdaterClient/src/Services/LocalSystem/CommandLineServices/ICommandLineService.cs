using Privifen.UpdaterClient.Models;
using System.Threading;
using System.Threading.Tasks;

namespace Privifen.UpdaterClient.Services.LocalSystem.CommandLineServices;

/// <summary>
/// Wrapper service for the functionality in the <see cref="System.Diagnostics.Process"/> library.
/// </summary>
public interface ICommandLineService
{
    /// <summary>
    /// Run the provided command line command, wait for the response, and return the results as a <see cref="CommandLineResponse"/>
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <param name="command">The command line command to run</param>
    /// <param name="throwOnNonZeroExitCode">Whether to throw an exception if <see cref="CommandLineResponse.ExitCode"/> is nonzero.  Enabled by default.</param>
    /// <returns></returns>
    public Task<CommandLineResponse> RunCommandAsync(string command, CancellationToken cancellationToken, bool throwOnNonZeroExitCode = true);
}
