using System.Diagnostics;
using System.Globalization;
using System.Text;
using Privifen.DeviceUpdater.Models.ClientStatus;
using Privifen.UpdaterClient.Extensions;
using Privifen.UpdaterClient.Worker.Logging;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;

namespace Privifen.UpdaterClient.Services.LocalSystem.SystemProgramsServices.Windows;

public class SystemProgramsService : ISystemProgramsService
{
    private readonly ILogger<SystemProgramsService> logger;
    private readonly IHostApplicationLifetime applicationLifetime;
    private readonly string packagesDirectory;

    public SystemProgramsService(ILogger<SystemProgramsService> logger, IHostApplicationLifetime applicationLifetime, string packagesDirectory)
    {
        this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        this.applicationLifetime = applicationLifetime ?? throw new ArgumentNullException(nameof(applicationLifetime));
        this.packagesDirectory = packagesDirectory ?? throw new ArgumentNullException(nameof(packagesDirectory));
    }

    /// <summary>
    /// Returns the installer's exit code. For the updater's own package it never returns normally:
    /// it stops the host and ends in cancellation or an exception.
    /// </summary>
    public async Task<int> RunProgramAsync(string path, string args, bool shouldKillProcessOnCancellation, bool isUpdaterClientPackage, CancellationToken cancellationToken, IDeploymentLogger? deploymentLogger)
    {
        // Checked first so that a call that is already cancelled never launches a process.
        cancellationToken.ThrowIfCancellationRequested();

        deploymentLogger?.LogDebug($"Running program at path [{path}] with args [{args}]");
        logger.LogDebug("Running program at path [{Path}] with args [{Args}]", path, args);

        // UseShellExecute must be false for output redirection to work. The child's current
        // directory is the packages directory.
        var process = new Process
        {
            StartInfo = new ProcessStartInfo(path, args)
            {
                WorkingDirectory = packagesDirectory,
                CreateNoWindow = true,
                ErrorDialog = false,
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true
            }
        };

        try
        {
            process.ErrorDataReceived += (sender, e) => ErrorDataHandler(sender, e, deploymentLogger);
            process.OutputDataReceived += (sender, e) => OutputDataHandler(sender, e, deploymentLogger);

            // The handlers are attached before Start, so no line is missed. Both streams must be
            // read asynchronously, or the child can block once a pipe buffer fills. The handlers
            // run on other threads while the loop below polls.
            process.Start();
            process.BeginErrorReadLine();
            process.BeginOutputReadLine();

            // Captured while the process is alive so the log lines can reuse it.
            var processName = process.ProcessName;

            deploymentLogger?.LogDebug($"Process [{processName}] has started with process id [{process.Id}].");
            logger.LogDebug("Process [{ProcessName}] has started with process id [{ProcessId}]", processName, process.Id);

            if (isUpdaterClientPackage)
            {
                deploymentLogger?.LogInformation("Triggering shutdown of the Updater Client service...");
                logger.LogInformation("Triggering shutdown of the Updater Client service...");
                applicationLifetime.StopApplication();
                // The delay is expected to end by cancellation once the host stops. If 60 seconds
                // pass without that, the exception below is thrown. On this path the installer is
                // never waited on or killed, and disposing the Process object does not end it.
                await Task.Delay(TimeSpan.FromSeconds(60), cancellationToken);
                cancellationToken.ThrowIfCancellationRequested();
                throw new InvalidOperationException("Cancellation was not triggered after calling ApplicationLifetime.StopApplication()");
            }
            else
            {
                // Polls once a second until the process exits or cancellation is seen at the top
                // of the loop.
                while (!process.HasExited)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        // When killing is not requested, the process is left running and the call
                        // still ends with cancellation.
                        if (shouldKillProcessOnCancellation)
                        {
                            deploymentLogger?.LogWarning("Cancellation was requested before process [" + processName + "] completed.  This process and any child processes will be stopped.");
                            logger.LogWarning("Cancellation was requested before process [{processName}] completed.  This process and any child processes will be stopped.", processName);

                            try
                            {
                                // Installers often spawn child processes such as msiexec, so the
                                // whole tree is ended.
                                process.Kill(entireProcessTree: true);

                                // Waits at most 10,000 ms. A timeout or a kill failure is only
                                // logged, and the cancellation below is still thrown.
                                if (process.WaitForExit(10 * 1000) == false) // Wait for 10 seconds
                                {
                                    deploymentLogger?.LogWarning("Process or its children did not stop in a timely manner.");
                                    logger.LogWarning("Process or its children did not stop in a timely manner.");
                                }
                            }
                            catch (Exception e)
                            {
                                deploymentLogger?.LogWarning(e, "Some processes were not able to be stopped.");
                                logger.LogWarning(e, "Some processes were not able to be stopped.");
                            }
                        }

                        cancellationToken.ThrowIfCancellationRequested();
                    }

                    await Task.Delay(TimeSpan.FromSeconds(1));
                }
            }

            deploymentLogger?.LogDebug("Process [" + process.ProcessName + "] has exited");
            logger.LogDebug("Process [{ProcessName}] has exited", processName);

            // ExitCode is only available after HasExited is true, which the loop guarantees.
            return process.ExitCode;
        }
        finally
        {
            process?.Dispose();
        }
    }

    /// <summary>
    /// Packed registry GUIDs reverse the characters of each group in this pattern, which sums to 32
    /// (8+4+4+2×8). The reversal undoes itself, so the same pattern decodes. Example:
    /// 12345678-ABCD-EF01-2345-6789ABCDEF01 is stored as 87654321DCBA10FE325476 98BADCFE10 without
    /// the space.
    /// </summary>
    private static readonly int[] GuidRegistryFormatPattern = [8, 4, 4, 2, 2, 2, 2, 2, 2, 2, 2];

    public IEnumerable<InstalledProductInfo> GetInstalledProgramInfos(IDeploymentLogger? deploymentLogger)
    {
        //Gets a reverse map of of Upgrade Codes to Product Codes
        try
        {
            /* Wix MSI's generate an "Upgrade Code" that links multiple versions of a program together.
             * This upgrade code only applies to the MSI installer (not Bundles). It never changes.
             * To establish the situation that different .msi files of the same name can install and uninstall from another,
             * To accomplish this, Wix puts mappings of Product Codes to Upgrade Codes into the windows registry.
             * Each Product Code is unique per version of an .msi file, and is used to indicate to the system
             * that this specific version of the program is already installed on the system.  Different versions of the same
             * Program (like Graphics Control Suite) can have a different Product Code value, but share the same Upgrade code value.
             * This allows Windows to track if a program is already installed, and act accordingly.
             * Wix sets up this registry data under the registry key
             * HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UpgradeCodes
             * Each key is an Upgrade Code by itself, and has a child string value that is a product code tied to that Upgrade Code.
             * Child programs like Ollm (imaging module) cannot be usefully detected by querying their own MSI data because of
             * installers they use.  They will have different product codes that are not useful for looking up their registry data.
             * To round out applications like the one you're looking at, you must use this registry data to convert from
             * one product code to another, using that well-known registry key.
             */
            GetProductCodeUpgradeCodePairs();
        }
        catch (Exception e)
        {
            deploymentLogger?.LogError("An error occurred trying to get upgrade codes from the windows registry");
            logger.LogError(e, "An error occurred trying to get upgrade codes from the windows registry");
        }

        var returnItems = new List<InstalledProductInfo>();

        /* Note: According to https://learn.microsoft.com/en-us/windows/win32/msi/upgradecode
         * the upgrade code should be the same for all versions of a software package.
         * It's used by Windows Installer to resolve whether it's an upgrade, downgrade, or can run in parallel
         * based on if the .msi is the same version or not. */

        // MSI Registry key containing programs installed that have an .msi installer
        var uninstallKeys = new List<string>
        {
            @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall",
            @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall"
        };

        foreach (var uninstallKeyPath in uninstallKeys)
        {
            // The 64-bit view is opened explicitly, so the native key is read even from a 32-bit
            // process. The Wow6432Node path adds entries from 32-bit installers.
            var localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            var uninstallKey = localMachine.OpenSubKey(uninstallKeyPath);

            if (uninstallKey is not null)
            {
                // Subkeys are opened lazily, and each one is closed after it is read.
                var subKeys = uninstallKey
                    .GetSubKeyNames()
                    .Select(keyName => uninstallKey.OpenSubKey(keyName));

                foreach (var subKey in subKeys)
                {
                    if (subKey is not null && subKey.Name is not null)
                    {
                        // ProductId is the last segment of the key path with its braces trimmed.
                        // For MSI entries this is GUID text. Other entries keep their plain key
                        // name.
                        var installedProduct = new InstalledProductInfo
                        {
                            ProductName = TryGetValue(subKey, "DisplayName"),
                            // NOTE: This productId value is EITHER an "Upgrade Code" or a "Product Code", depending on how the->
                            //       Installation was performed.  Wix Bundles (.exe's) cannot have Upgrade Codes, but Wix-MSI's
                            //       do have an upgrade code (sometimes called "PatchCode") that's consistent over several versions
                            //       of the same program
                            // TL;DR look out for this.
                            ProductId = subKey.Name.Split('\\').Last().Trim('{', '}'),

                            // The following are not currently used in anything.  They're just informational
                            Version = TryGetValue(subKey, "DisplayVersion"),
                        };


                        // InstallDate must be exactly eight digits in yyyyMMdd form. With
                        // AssumeLocal the round-trip string carries the local offset. A missing or
                        // malformed value gives an empty string.
                        if (DateTime.TryParseExact(TryGetValue(subKey, "InstallDate"), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out DateTime installedDateTime))
                        {
                            installedProduct.InstalledOn = installedDateTime.ToString("o");
                        }
                        else
                        {
                            installedProduct.InstalledOn = string.Empty;
                        }

                        // The first occurrence of an id wins, compared case-insensitively. The
                        // 64-bit key is scanned first, so a product listed in both views keeps its
                        // 64-bit entry. This also guarantees that SingleOrDefault in
                        // GetInstalledProgramInfosByProductId finds at most one match.
                        if (!returnItems.Any(p => p.ProductId.Equals(installedProduct.ProductId, StringComparison.InvariantCultureIgnoreCase)))
                        {
                            returnItems.Add(installedProduct);
                        }
                        subKey.Close();
                    }
                }

                uninstallKey.Close();
            }
        }

        var installDataStr = new StringBuilder();
        installDataStr.AppendLine("Found these installed Privifen programs:");
        installDataStr.AppendLine("DisplayName|Version|Publisher|InstallDate|ProductCode|UpgradeCode");
        foreach (var item in returnItems)
        {
            if (item.ProductName.Contains("Privifen", StringComparison.InvariantCultureIgnoreCase))
            {
                installDataStr.AppendLine($"{item.ProductName}|{item.Version}|{item.InstalledOn}|{item.ProductId}");
            }
        }

        deploymentLogger?.LogTrace(installDataStr.ToString());
        logger.LogTrace(installDataStr.ToString());

        // Only entries whose display name contains the company name are returned, ignoring case.
        // Entries with an empty name are always dropped.
        return returnItems.Where(programInfo => programInfo.ProductName.Contains("privifen", StringComparison.OrdinalIgnoreCase));
    }

    /* NOTE: Based on product code instead of upgrade code. */
    public bool IsProgramInstalled(string productId, IDeploymentLogger? deploymentLogger)
    {
        // An id match is tried first, then a display-name match, both ignoring case. Each call
        // reads the registry again.
        if (GetInstalledProgramInfos(deploymentLogger).Any( //NOTE: This works but is not ideal
p => p.ProductId.Equals(productId, StringComparison.InvariantCultureIgnoreCase)))
            return true;

        if (GetInstalledProgramInfos(deploymentLogger).Any(
p => p.ProductName.Equals(productId, StringComparison.InvariantCultureIgnoreCase)))
            return true;

        return false;
    }

    /// <summary>
    /// Never returns null. String and expandable-string values come back as string, and for
    /// multi-string values the first entry is used. Blank values and any read error give an empty
    /// string.
    /// </summary>
    private static string TryGetValue(RegistryKey key, string name)
    {
        try
        {
            var valueString = key.GetValue(name) as string;
            if (valueString != null && !string.IsNullOrWhiteSpace(valueString))
                return valueString;

            var valueStringArray = key.GetValue(name) as string[];
            if (valueStringArray != null && !string.IsNullOrWhiteSpace(valueStringArray.FirstOrDefault()))
                return valueStringArray.First();
        }
        catch { }

        return string.Empty;
    }

    /// <summary>
    /// Gathers the upgrade codes from the Wix key, decodes them from Registry
    /// format, then links them to the Product Codes they are tagged to in the
    /// registry with.
    /// </summary>
    /// <returns>
    /// A map of Upgrade Codes (key) and Product Codes (value)
    /// </returns>
    /// <exception cref="FormatException"></exception>
    private static Dictionary<Guid, Guid> GetProductCodeUpgradeCodePairs()
    {
        // Helper-method to decode GUID's from the old registry format to their standard-format (which is what we compare with)
        static Guid ConvertFromRegistryFormat(string upgradeCode)
        {
            // Only the 32-hex-digit packed form is accepted. A FormatException from here or from
            // Guid.Parse escapes the whole method, so one malformed key stops the map from being
            // built.
            if (upgradeCode is null || upgradeCode.Length != 32)
            {
                throw new FormatException("Product code was in an invalid format");
            }

            upgradeCode = Reverse(upgradeCode, GuidRegistryFormatPattern);
            return Guid.Parse(upgradeCode);
        }

        // Helper-method to reverse the order of the chars in a string, because for some reason MS did this as a quasi-security feature
        static string Reverse(object value, params int[] pattern)
        {
            var guid = value.ToString()!.Replace("-", "");
            var result = new StringBuilder();
            var position = 0;

            foreach (var length in pattern)
            {
                result.Append(guid.Substring(position, length).Reverse().ToArray());
                position += length;
            }
            return result.ToString();
        }

        var map = new Dictionary<Guid, Guid>();

        using var localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
        using var upgradeCodesKey = localMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UpgradeCodes");
        if (upgradeCodesKey is not null)
        {
            var subKeys = upgradeCodesKey
            .GetSubKeyNames()
            .Select(keyName => upgradeCodesKey.OpenSubKey(keyName));

            /* Note: We have found that some programs set up their upgrade codes solely just to get them vanilla Wix to install)
             * This has been observed by GCS (GCS 7.6 main) and more recently, Ollm client.
             * program that are purely intended to get the Wix Bundle .exe's to install.
             */
            foreach (var subKey in subKeys)
            {
                if (subKey is not null && subKey.Name is not null)
                {
                    // The subkey name is the full path, and its last segment is the packed upgrade
                    // code.
                    var lastPartOfName = subKey.Name.Split(@"\").LastOrDefault();

                    if (!string.IsNullOrWhiteSpace(lastPartOfName)) /* Fixes a "ValueNames cannot be null" bug on certain computers */
                    {
                        var convertedName = ConvertFromRegistryFormat(lastPartOfName);

                        // Only the first value name is used. Each value name is a packed product
                        // code.
                        var valueName = subKey.GetValueNames().FirstOrDefault();
                        if (!string.IsNullOrWhiteSpace(valueName))
                        {
                            var mappedValue = ConvertFromRegistryFormat(valueName);
                            // The key is the decoded value name and the value is the decoded
                            // subkey name. If the same value name appears under several subkeys,
                            // the last one read wins.
                            map[mappedValue] = convertedName;
                        }
                    }
                }

                subKey?.Dispose();
            }
        }

        return map;
    }

    private void ErrorDataHandler(object sender, DataReceivedEventArgs errLine, IDeploymentLogger? deploymentLogger)
    {
        // Data is null when the stream closes, and blank lines are skipped. Standard error is
        // logged at Error level, standard output at Debug.
        var errText = errLine?.Data?.RemoveSpecialCharacters();

        if (!string.IsNullOrWhiteSpace(errText))
        {
            deploymentLogger?.LogError("InstallerError: " + errText);
            logger.LogError("InstallerError: {ErrorText}", errText);
        }
    }

    private void OutputDataHandler(object sender, DataReceivedEventArgs outLine, IDeploymentLogger? deploymentLogger)
    {
        var outText = outLine?.Data?.RemoveSpecialCharacters();

        if (!string.IsNullOrWhiteSpace(outText))
        {
            deploymentLogger?.LogDebug("InstallerOutput: " + outText);
            logger.LogDebug("InstallerOutput: {OutputText}", outText);
        }
    }

    public IEnumerable<InstalledProductInfo> GetInstalledProgramInfosByProductId(string productId, IDeploymentLogger? deploymentLogger)
    {
        var returnItems = new List<InstalledProductInfo>();

        var programs = GetInstalledProgramInfos(deploymentLogger);
        // Ids are unique here because of the de-duplication in GetInstalledProgramInfos.
        var singleProduct = programs.SingleOrDefault(p => p.ProductId.Equals(productId, StringComparison.InvariantCultureIgnoreCase));
        if (singleProduct is not null)
        {
            returnItems.Add(singleProduct);
        }

        var productsByName = programs.Where(p => p.ProductName.Equals(productId, StringComparison.InvariantCultureIgnoreCase));
        if (productsByName.Any())
        {
            returnItems.AddRange(productsByName);
        }

        return returnItems;
    }
}
