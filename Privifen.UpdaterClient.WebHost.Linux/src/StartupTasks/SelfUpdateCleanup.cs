using System.Diagnostics;
using Privifen.ServicePlatform.StartupTasks;
using Privifen.UpdaterClient.Extensions;
using Microsoft.Extensions.Logging;

namespace Privifen.UpdaterClient.WebHost.Linux.StartupTasks;

/// <summary>
/// Handles cleaning up any crontab entries during a startup task.
/// </summary>
public class SelfUpdateCleanup : IStartupTask
{
    /// <summary>
    /// Used to log updater client messages.
    /// </summary>
    private readonly ILogger<SelfUpdateCleanup> logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="SelfUpdateCleanup"/> class.
    /// <param name="logger">Provides the ability to log messages within the endpoint.</param>
    /// </summary>
    /// <exception cref="ArgumentNullException"> Thrown when <paramref name="logger"/> is null.</exception>
    public SelfUpdateCleanup(ILogger<SelfUpdateCleanup> logger)
    {
        this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    /// <summary>
    /// Cleans up any crontab entries to the self updating package.
    /// </summary>
    /// <param name="cancellationToken">A token to receive cancellation requests within the work itself.</param>
    /// <returns>A <see cref="Task"/> that represents the startup task.</returns>
    public async Task RunAsync(CancellationToken cancellationToken)
    {
        try
        {
            this.logger.LogInformation("Attempting to cleanup any cron jobs related to self updating...");

            // Passed to bash as its arguments. It lists the current crontab, drops every line that
            // contains 'updaterclient' anywhere, and installs what remains. Any entry containing
            // that text is removed, whatever else it does.
            var arguments = "-c \"(crontab -l) | grep -v 'updaterclient' | crontab -\"";

            var workingDirectory = Environment.CurrentDirectory;

            var process = new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    FileName = "/bin/bash",
                    Arguments = arguments,
                    WorkingDirectory = workingDirectory,
                    CreateNoWindow = true,
                    ErrorDialog = false,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                },
            };

            using (process)
            {
                process.ErrorDataReceived += ErrorDataHandler;
                process.OutputDataReceived += OutputDataHandler;
                // The event handlers are attached before Start.
                process.Start();
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
                // Cancelling the token ends the wait with an OperationCanceledException. The shell
                // process is not stopped by that.
                await process.WaitForExitAsync(cancellationToken);
                this.logger.LogInformation(
                    "Cleanup complete with exit code {ExitCode}.",
                    process.ExitCode);
            }
        }
        catch (Exception ex)
        {
            this.logger.LogError(ex, "Exception thrown during self update cleanup.");
            // Rethrown after logging so the startup task queue sees the failure.
            throw;
        }
    }

    private void ErrorDataHandler(object sender, DataReceivedEventArgs errLine)
    {
        string line = errLine?.Data.RemoveSpecialCharacters() ?? string.Empty;
        // Empty and whitespace-only lines are not logged.
        if (!string.IsNullOrWhiteSpace(line))
        {
            this.logger.LogDebug("InstallerError: {ErrorText}", line);
        }
    }

    private void OutputDataHandler(object sender, DataReceivedEventArgs outLine)
    {
        string line = outLine?.Data.RemoveSpecialCharacters() ?? string.Empty;
        if (!string.IsNullOrWhiteSpace(line))
        {
            this.logger.LogDebug("InstallerOutput: {OutputText}", line);
        }
    }
}
