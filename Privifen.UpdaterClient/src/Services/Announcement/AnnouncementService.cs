/*
 * Reads the installed announcements version and imports announcement packages by running the local
 * Permissions executable through IPermissionService, passing either the arguments "announcements
 * version" or the installer's own arguments. Both public methods first call
 * CheckMinimumPermissionsVersion, which looks up the installed Permissions program through
 * ISystemProgramsService and stops when it is missing or too old. The version query pulls JSON out
 * of the process's standard output and turns it into an InstalledProductInfo. Most outcomes are
 * logged twice, to the injected ILogger and to the optional per-deployment logger. Failures and
 * caught exceptions come back as tuples whose first item is false.
 */
using Privifen.DeviceUpdater.Models.ClientStatus;
using Privifen.DeviceUpdater.Models.ClientUpdate;
using Privifen.UpdaterClient.Services.LocalSystem.SystemProgramsServices;
using Privifen.UpdaterClient.Services.Permissions;
using Privifen.UpdaterClient.Worker.Logging;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Privifen.UpdaterClient.Services.Announcement
{
    public class AnnouncementService : IAnnouncementService
    {
        /// <summary>
        /// Id and name put into the InstalledProductInfo returned on success; they are fixed here
        /// and not read from the Permissions output.
        /// </summary>
        private const string AnnouncementsProductId = "eef2b74b-4ff7-484b-94a8-2f36b5a1fb68";

        private const string AnnouncementsProductName = "Privifen Announcements";

        /// <summary>
        /// Token looked for in the installer arguments and replaced with the escaped local package
        /// path; arguments that lack it reach the exe unchanged.
        /// </summary>
        private const string AnnouncementPathPlaceholderGuid = "d5648b50-ef22-4cd0-99a9-2b3033b3462e";

        /// <summary>
        /// Older Permissions installs are found by this Id and newer ones by
        /// PermissionsProductName; CheckMinimumPermissionsVersion tries this one first.
        /// </summary>
        private const string ObsoletePermissionsProductGuid = "9c1b3cc9-4f1f-4882-a0fd-c490f7ebe3f2";

        private const string PermissionsProductName = "Privifen Permissions";

        /// <summary>
        /// Parsed with System.Version, so it compares as 22.9.2102.0; an installed Permissions
        /// below this makes both public methods return failure without running the exe.
        /// </summary>
        private const string MinimumPermissionsVersion = "22.09.2102.0";

        private readonly IPermissionService permissionService;

        private readonly ISystemProgramsService systemProgramsService;

        private readonly ILogger<AnnouncementService> logger;

        public AnnouncementService(
            IPermissionService permissionService,
            ISystemProgramsService systemProgramsService,
            ILogger<AnnouncementService> logger
            )
        {
            this.permissionService = permissionService ?? throw new ArgumentNullException(nameof(permissionService));
            this.systemProgramsService = systemProgramsService ?? throw new ArgumentNullException(nameof(systemProgramsService));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// Attempts to get installed Announcements program version info from the Privifen Permissions exe.
        /// </summary>
        /// <returns>(bool success, InstalledProductInfo? programInfo)</returns>
        public async Task<(bool, InstalledProductInfo?)> TryGetAnnouncementInstalledProgramInfoAsync(
            bool warnOnPermissionsError,
            CancellationToken cancellationToken,
            IDeploymentLogger? deploymentLogger)
        {
            try
            {
                // Returns before any process starts when Permissions is absent or too old. An
                // installed version that can't be parsed throws inside the check and lands in the
                // outer catch.
                if (!this.CheckMinimumPermissionsVersion(deploymentLogger))
                {
                    //CheckMinimumPermissionsVersion method handles logging messages
                    return (false, default);
                }

                // The returned flag and the exit code are checked separately below; a false flag
                // and a non-zero ExitCode both end in (false, default).
                var (runSuccess, permissionResponse) = await this.permissionService.TryRunLocalPermissionExeGetResponseAsync("announcements version", cancellationToken, deploymentLogger);

                // The log text reads the response through ?., so a missing response logs empty
                // values instead of throwing.
                if (!runSuccess)
                {
                    // warnOnPermissionsError only picks the log level, Warning or Debug; the
                    // returned result is the same either way, here and in the later failure
                    // branches.
                    if (warnOnPermissionsError)
                    {
                        deploymentLogger?.LogWarning($"Attempt to get Local Announcement version failed! Process exited with non-zero exit code [{permissionResponse?.ExitCode}]. Standard output: [{permissionResponse?.StandardOutput}] Error output: [{permissionResponse?.StandardError}]");

                        this.logger.LogWarning("Attempt to get Local Announcement version failed! Process exited with non-zero exit code [{LocalPermissionResponseExitCode}]. Standard output: [{LocalPermissionResponseOutput}] Error output: [{LocalPermissionResponseError}]",
                            permissionResponse?.ExitCode,
                            permissionResponse?.StandardOutput,
                            permissionResponse?.StandardError);
                    }
                    else
                    {
                        deploymentLogger?.LogDebug($"Attempt to get Local Announcement version failed! Process exited with non-zero exit code [{permissionResponse?.ExitCode}]. Standard output: [{permissionResponse?.StandardOutput}] Error output: [{permissionResponse?.StandardError}]");

                        this.logger.LogDebug("Attempt to get Local Announcement version failed! Process exited with non-zero exit code [{LocalPermissionResponseExitCode}]. Standard output: [{LocalPermissionResponseOutput}] Error output: [{LocalPermissionResponseError}]",
                            permissionResponse?.ExitCode,
                            permissionResponse?.StandardOutput,
                            permissionResponse?.StandardError);
                    }

                    return (false, default);
                }

                // A run that completes with a non-zero exit code is also a failure, logged at the
                // level chosen by warnOnPermissionsError.
                if (permissionResponse.ExitCode != 0)
                {
                    if (warnOnPermissionsError)
                    {
                        deploymentLogger?.LogWarning($"Process exited with non-zero exit code [{permissionResponse?.ExitCode}]. Standard output: [{permissionResponse?.StandardOutput}] Error output: [{permissionResponse?.StandardError}]");

                        this.logger.LogWarning("Process exited with non-zero exit code [{LocalPermissionResponseExitCode}]. Standard output: [{LocalPermissionResponseOutput}] Error output: [{LocalPermissionResponseError}]",
                            permissionResponse?.ExitCode,
                            permissionResponse?.StandardOutput,
                            permissionResponse?.StandardError);
                    }
                    else
                    {
                        deploymentLogger?.LogDebug($"Process exited with non-zero exit code [{permissionResponse?.ExitCode}]. Standard output: [{permissionResponse?.StandardOutput}] Error output: [{permissionResponse?.StandardError}]");
                        
                        this.logger.LogDebug("Process exited with non-zero exit code [{LocalPermissionResponseExitCode}]. Standard output: [{LocalPermissionResponseOutput}] Error output: [{LocalPermissionResponseError}]",
                            permissionResponse?.ExitCode,
                            permissionResponse?.StandardOutput,
                            permissionResponse?.StandardError);
                    }

                    return (false, default);
                }
                
                // Only a run reported as successful with exit code 0 reaches the JSON parsing
                // below.
                deploymentLogger?.LogDebug("Local Permissions process executed successfully.");

                this.logger.LogDebug("Local Permissions process executed successfully.");

                //Permissions Version response will return in following format:
                //  {
                //    "Version" : "22.10.2104.0",
                //    "InstalledOn" : "2022-09-21T06:32:51.2953656-05:00"
                //  }

                var responseLines = permissionResponse.StandardOutput.Split(Environment.NewLine, StringSplitOptions.None).ToList();

                // Drops every line before the first whose trimmed text starts with '{', so
                // anything the exe prints ahead of the JSON is ignored. Example: the lines
                // "Loading...", "{", "  "Version" : "22.10.2104.0"", "}" become the last three
                // joined again. If no line starts with '{', the joined string is empty, parsing
                // fails and the else branch logs the raw output.
                if (TryParseStringToJToken(string.Join(Environment.NewLine, responseLines.SkipWhile(line => !line.TrimStart().StartsWith('{'))), out var responseJToken))
                {
                    // A missing key sets these to null, and that null is passed through as the
                    // Version or InstalledOn of the result.
                    var localVersion = "";
                    var installedOnDateTimeString = "";

                    try
                    {
                        // Value<string> throws when the parsed token is not a JSON object, for
                        // instance a bare array or a single value; the catch turns that into
                        // (false, default).
                        localVersion = responseJToken?.Value<string>("Version");
                        installedOnDateTimeString = responseJToken?.Value<string>("InstalledOn");
                    }
                    catch (Exception parseEx)
                    {
                        if (warnOnPermissionsError)
                        {
                            deploymentLogger?.LogWarning($"Failed to parse local announcement version information from Permissions response: [{permissionResponse.StandardOutput}]. Error: [{parseEx.Message}]");

                            this.logger.LogWarning("Failed to parse local announcement version information from Permissions response: [{LocalPermissionResponseOutput}]. Error: [{ExceptionMessage}]", permissionResponse.StandardOutput, parseEx.Message);
                        }
                        else
                        {
                            deploymentLogger?.LogDebug($"Failed to parse local announcement version information from Permissions response: [{permissionResponse.StandardOutput}]. Error: [{parseEx.Message}]");

                            this.logger.LogDebug("Failed to parse local announcement version information from Permissions response: [{LocalPermissionResponseOutput}]. Error: [{ExceptionMessage}]", permissionResponse.StandardOutput, parseEx.Message);
                        }

                        return (false, default);
                    }

                    // Text that parses is rewritten in the round-trip "o" form. An offset in the
                    // input is converted to local time, and text with no offset is taken as local.
                    // Example: on a UTC-5 machine, "09/21/2022 06:32" becomes
                    // "2022-09-21T06:32:00.0000000-05:00". Text that is null or can't be parsed is
                    // kept as is.
                    if (DateTime.TryParse(installedOnDateTimeString, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out DateTime dtInstalledOn))
                    {
                        //The deployment status json needs the ISO 8601 round-trip format
                        installedOnDateTimeString = dtInstalledOn.ToString("o");
                    }

                    deploymentLogger?.LogDebug("Detected Local Announcement Version: [" + localVersion + "]");

                    this.logger.LogDebug("Detected Local Announcement Version: [{version}]", localVersion);

                    // The only success path: ProductId and ProductName come from the constants,
                    // while Version and InstalledOn come from the exe's JSON.
                    return (true, new InstalledProductInfo()
                    {
                        InstalledOn = installedOnDateTimeString,
                        ProductId = AnnouncementsProductId,
                        ProductName = AnnouncementsProductName,
                        Version = localVersion
                    });
                }
                else
                {
                    // Logged as an error whatever the value of warnOnPermissionsError, unlike the
                    // other failures in this method.
                    deploymentLogger?.LogError("Failed to parse Local Announcement Version.  Response was not valid JSON format: [" + permissionResponse?.StandardOutput + "]");

                    this.logger.LogError("Failed to parse Local Announcement Version.  Response was not valid JSON format: [{LocalPermissionResponseOutput}]",
                        permissionResponse?.StandardOutput);
                }

                // Reached only when the output held no JSON that could be parsed.
                return (false, default);
            }
            catch (Exception ex)
            {
                // Unexpected exceptions are logged at the level chosen by warnOnPermissionsError
                // and reported as failure with no product info.
                if(warnOnPermissionsError)
                {
                    deploymentLogger?.LogWarning(ex, "Error getting local announcement info.");
                    
                    this.logger.LogWarning(ex, "Error getting local announcement info.");
                } 
                else
                {
                    deploymentLogger?.LogDebug(ex, "Error getting local announcement info.");

                    this.logger.LogDebug(ex, "Error getting local announcement info.");
                }

                return (false, default);
            }
        }

        /// <summary>
        /// Attempts to install an Announcement package. Expects Installer Arguments to contain
        /// place holder value string that will be replaced with command line arg to point to downloaded
        /// file passed in for installation. Returns whether the installation process ran and its exit code.
        /// </summary>
        public async Task<(bool, int)> TryInstallLocalAnnouncementPackageAsync(
            InstallerInfo installerInfo,
            string pathToAnnouncementFile,
            CancellationToken cancellationToken,
            IDeploymentLogger? deploymentLogger)
        {
            //Default exit code
            int exitCode = -99;

            // exitCode steps from -99 to -96 as the method advances, so the value the catch
            // returns shows the last stage reached: -99 up to and during the version check, -98
            // while building the arguments, -97 while running the exe and -96 after it returns.
            // Example: an exception thrown from the Permissions call gives (false, -97).
            try
            {
                if (!this.CheckMinimumPermissionsVersion(deploymentLogger))
                {
                    return (false, exitCode);
                }
                exitCode = -98;

                var installArgsStr = installerInfo.InstallArguments;

                // Doubles every forward slash and every backslash in the path before it is spliced
                // in; for example C:\Temp\a.pkg becomes C:\\Temp\\a.pkg and /tmp/a.pkg becomes
                // //tmp//a.pkg.
                var localPathToInject = pathToAnnouncementFile.Replace("/", "//");
                localPathToInject = localPathToInject.Replace("\\", "\\\\");

                // Every occurrence of the placeholder is replaced; if the arguments don't contain
                // it, the package path never reaches the exe.
                installArgsStr = installArgsStr.Replace(AnnouncementPathPlaceholderGuid, localPathToInject);

                exitCode = -97;

                var (runSuccess, permissionResponse) = await this.permissionService.TryRunLocalPermissionExeGetResponseAsync(installArgsStr, cancellationToken, deploymentLogger);

                exitCode = -96;

                // Once the exe has run, the method returns true even for a non-zero exit code, so
                // callers must also check the returned code; only code 0 is logged as a successful
                // import.
                if (runSuccess)
                {
                    if (permissionResponse?.ExitCode == 0)
                    {
                        deploymentLogger?.LogDebug("Local Announcement Package Import Successful. Standard output: [" + permissionResponse.StandardOutput + "].");

                        this.logger.LogDebug("Local Announcement Package Import Successful. Standard output: [{LocalPermissionResponseOutput}].", permissionResponse.StandardOutput);
                    }
                    else
                    {
                        deploymentLogger?.LogError($"'Install Announcement' Permissions process exited with non-zero exit code [{permissionResponse?.ExitCode}]. Standard output: [{permissionResponse?.StandardOutput}] Error output: [{permissionResponse?.StandardError}]");

                        this.logger.LogError("'Install Announcement' Permissions process exited with non-zero exit code [{LocalPermissionResponseExitCode}]. Standard output: [{LocalPermissionResponseOutput}] Error output: [{LocalPermissionResponseError}]",
                            permissionResponse?.ExitCode,
                            permissionResponse?.StandardOutput,
                            permissionResponse?.StandardError);
                    }

                    // A null response keeps the -96 sentinel; otherwise the process's own exit
                    // code is returned.
                    exitCode = permissionResponse == null ? exitCode : permissionResponse.ExitCode;

                    return (true, exitCode);
                }
                else
                {
                    deploymentLogger?.LogWarning($"Failed to run local announcement package installation process.  Process exited with non-zero exit code [{permissionResponse?.ExitCode}]. Standard output: [{permissionResponse?.StandardOutput}] Error output: [{permissionResponse?.StandardError}]");
                    
                    this.logger.LogWarning("Failed to run local announcement package installation process.  Process exited with non-zero exit code [{LocalPermissionResponseExitCode}]. Standard output: [{LocalPermissionResponseOutput}] Error output: [{LocalPermissionResponseError}]",
                        permissionResponse?.ExitCode,
                        permissionResponse?.StandardOutput,
                        permissionResponse?.StandardError);
                }

                // The same rule applies on the path where the process didn't run, which returns
                // false.
                exitCode = permissionResponse == null ? exitCode : permissionResponse.ExitCode;

                return (false, exitCode);
            }
            catch (Exception ex)
            {
                // Only the service logger records this; the deployment logger gets nothing for
                // unexpected errors in this method.
                this.logger.LogWarning(ex, "Unexpected error installing local announcement package!");

                return (false, exitCode);
            }
        }

        /// <summary>
        /// Returns true only when an installed Permissions program is found and its Version is at
        /// least MinimumPermissionsVersion. It looks up the obsolete GUID first and falls back to
        /// the product name only when that lookup yields nothing, taking the first match.
        /// </summary>
        private bool CheckMinimumPermissionsVersion(
            IDeploymentLogger? deploymentLogger)
        {
            //First check old product Id ("9c1b3cc9-4f1f-4882-a0fd-c490f7ebe3f2")
            //Then check new product Id ("Privifen Permissions")
            var permissionsInfo = systemProgramsService.GetInstalledProgramInfosByProductId(ObsoletePermissionsProductGuid, deploymentLogger).FirstOrDefault() ??
                                    systemProgramsService.GetInstalledProgramInfosByProductId(PermissionsProductName, deploymentLogger).FirstOrDefault();

            if (permissionsInfo == null)
            {
                deploymentLogger?.LogWarning($"Couldn't detect installed Permissions service. Failed minimum version check.");

                this.logger.LogWarning("Couldn't detect installed Permissions service. Failed minimum version check.");

                return false;
            }

            // new Version throws on null or non-numeric text such as "22.10 beta", so the
            // exception reaches the caller's catch instead of producing false.
            var permissionsVersion = new Version(permissionsInfo.Version);

            // Compares each component as a number, not as text: 22.10.2104.0 passes because 10 >
            // 9, while 22.09.2101.9 fails on the third part.
            if (permissionsVersion < new Version(MinimumPermissionsVersion))
            {
                deploymentLogger?.LogWarning($"Current version of Permissions [{permissionsInfo.Version}] doesn't support local announcement commands. Must update to at least version [{MinimumPermissionsVersion}]");

                this.logger.LogWarning("Current version of Permissions [{DisplayVersion}] doesn't support local announcement commands. Must update to at least version [{Version}]",
                    permissionsInfo.Version,
                    MinimumPermissionsVersion);

                return false;
            }

            deploymentLogger?.LogDebug($"Current version of Permissions [{permissionsInfo.Version}] meets the minimum version required [{MinimumPermissionsVersion}] that supports local announcement commands.");

            this.logger.LogDebug("Current version of Permissions [{DisplayVersion}] meets the minimum version required [{Version}] that supports local announcement commands.",
             permissionsInfo.Version,
             MinimumPermissionsVersion);

            return true;
        }

        /// <summary>
        /// Attempts to parse a string that is expected to be in valid Json format into
        /// a Newtonsoft Json object array of Json tokens
        /// </summary>
        /// <returns>False if parsing failed. True if parsed to JToken object</returns>
        private bool TryParseStringToJToken(string inputString, out JToken? jToken)
        {
            // Cleared first so that a failed parse always leaves jToken null.
            jToken = null;

            try
            {
                jToken = JToken.Parse(inputString);

                return true;
            }
            catch
            {
                // Any parse exception, including one from empty input, is swallowed and reported
                // as false.
                return false;
            }
        }
    }
}
