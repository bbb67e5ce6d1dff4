/*
 * Runs a local permissions executable with the given arguments and returns its exit code and
 * captured output. The Program Files location is tried first, then the x86 one. Every failure is
 * caught, including a missing exe, a start error or cancellation, and becomes a false flag with
 * exit code -88 plus whatever output had already been read. Each step is logged to the injected
 * logger and, when one is supplied, to the per-deployment logger.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Abstractions;
using System.Threading;
using System.Threading.Tasks;
using Privifen.UpdaterClient.Models;
using Privifen.UpdaterClient.Worker.Logging;
using Microsoft.Extensions.Logging;

namespace Privifen.UpdaterClient.Services.Permissions
{
    public class PermissionService : IPermissionService
    {
        private readonly ILogger<PermissionService> logger;
        private readonly IFileSystem fileSystem;
        private const string PathToPermissionsServiceX86 = "C:\\Program Files (x86)\\Privifen\\Permissions\\Privifen.Venus.Permissions.WebHost.exe";
        private const string PathToPermissionsService = "C:\\Program Files\\Privifen\\Permissions\\Privifen.Venus.Permissions.WebHost.exe";

        public PermissionService(ILogger<PermissionService> logger, IFileSystem fileSystem)
        {
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            this.fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
        }

        public async Task<(bool successfullyRan, PermissionsServiceResponse? response)> TryRunLocalPermissionExeGetResponseAsync(string arguments, CancellationToken cancellationToken, IDeploymentLogger? deploymentLogger)
        {
            // These are set outside the try so that the failure result can still report any output
            // read before an exception.
            var output = "";
            var error = "";
            try
            {
                // If the Program Files path is missing, the x86 path is chosen without a check, so
                // the next line reports the x86 path when neither exists.
                var permissionsServicePath = fileSystem.File.Exists(PathToPermissionsService) ? PathToPermissionsService : PathToPermissionsServiceX86;

                if (!fileSystem.File.Exists(permissionsServicePath))
                    throw new FileNotFoundException($"Permissions exe could not be found at path [{permissionsServicePath}].");

                deploymentLogger?.LogDebug($"Retrieving local announcement version info from Permissions service. Running program at path [{permissionsServicePath}] with args [{arguments}]");
                logger.LogDebug("Retrieving local announcement version info from Permissions service. Running program at path [{PathToPermissions}] with args [{arguments}]", permissionsServicePath, arguments);
                // Shell execution is off because output redirection requires it, and neither a
                // window nor an error dialog is shown.
                using var process = new Process()
                {
                    StartInfo = new(permissionsServicePath, arguments)
                    {
                        WorkingDirectory = Path.GetDirectoryName(permissionsServicePath),
                        CreateNoWindow = true,
                        ErrorDialog = false,
                        UseShellExecute = false,
                        RedirectStandardError = true,
                        RedirectStandardOutput = true
                    }
                };
                process.Start();

                deploymentLogger?.LogDebug($"Process [{process.ProcessName}] has started with process id [{process.Id}]");
                logger.LogDebug("Process [{ProcessName}] has started with process id [{ProcessId}]", process.ProcessName, process.Id);

                // Stderr is read at the same time as stdout, so a child that fills one pipe cannot
                // block while this code waits on the other.
                var errorRead = process.StandardError.ReadToEndAsync(cancellationToken);
                output = await process.StandardOutput.ReadToEndAsync(cancellationToken);
                error = await errorRead;

                // The exit code can only be read after the process has exited, so this wait must
                // come before the result is built.
                await process.WaitForExitAsync(cancellationToken);

                return (true, new()
                {
                    ExitCode = process.ExitCode,
                    StandardOutput = output,
                    StandardError = error,
                });
            }
            catch (Exception ex)
            {
                deploymentLogger?.LogDebug(ex, "Error running local Permissions exe.");
                logger.LogDebug(ex, "Error running local Permissions exe.");
                return (false, new()
                {
                    ExitCode = -88,
                    StandardOutput = output,
                    StandardError = error
                });
            }
        }
    }
}
