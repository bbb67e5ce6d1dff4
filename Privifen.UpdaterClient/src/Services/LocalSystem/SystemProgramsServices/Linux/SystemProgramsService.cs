using Privifen.DeviceUpdater.Models.ClientStatus;
using Privifen.UpdaterClient.Extensions;
using Privifen.UpdaterClient.Helpers;
using Privifen.UpdaterClient.Services.LocalSystem.CommandLineServices;
using Privifen.UpdaterClient.Worker.Logging;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Abstractions;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Privifen.UpdaterClient.Services.LocalSystem.SystemProgramsServices.Linux
{
	/// <summary>
	/// Installs Debian packages through bash and dpkg, and lists installed packages from the dpkg
	/// status database. An install of the agent's own package is handed to cron so that it runs
	/// after this process has stopped.
	/// </summary>
	public class SystemProgramsService : ISystemProgramsService
	{
		/// <summary>
		/// The package path is placed inside a bash -c string and, for the agent package, inside a
		/// single-quoted cron line. Spaces, quotes, $, ;, backticks and other shell characters are
		/// therefore refused.
		/// </summary>
		private static readonly Regex SafePathPattern = new Regex(@"^[A-Za-z0-9._/+:@=,-]+$");

		private readonly ILogger<SystemProgramsService> logger;
		private readonly IFileSystem fileSystem;
		private readonly IHostApplicationLifetime applicationLifetime;
		private readonly ICommandLineService commandLineService;
		private readonly string packagesDirectory;

		public SystemProgramsService(
			ILogger<SystemProgramsService> logger,
			IFileSystem fileSystem,
			IHostApplicationLifetime applicationLifetime,
			ICommandLineService commandLineService,
			string packagesDirectory)
		{
			this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
			this.fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
			this.applicationLifetime = applicationLifetime ?? throw new ArgumentNullException(nameof(applicationLifetime));
			this.commandLineService = commandLineService ?? throw new ArgumentNullException(nameof(commandLineService));
			this.packagesDirectory = packagesDirectory ?? throw new ArgumentNullException(nameof(packagesDirectory));
		}

		/// <summary>
		/// Installs package located at <paramref name="path"/>.
		/// </summary>
		/// <param name="path">The path to the install package.</param>
		/// <param name="args">The args to be passed to the install package when spawning this process</param>
		/// <param name="shouldKillProcessOnCancellation">Whether the process should be killed if cancellation is requested.  If the updater client receives a request to cancel the deployment and this value is <see langword="true"/>, then the process spawned from this method will be stopped.  If the updater client receives a request to cancel the deployment and this value is <see langword="false"/>, then the process spawned from this method is allowed to continue.</param>
		/// <param name="isUpdaterClientPackage">Whether this package is the updater client package.  As there are extra steps that should be performed for the updater client, this must be specified.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>The exit code if the process runs to completion or is killed.  0 indicates success.</returns>
		public async Task<int> RunProgramAsync(
			string path,
			string args,
			bool shouldKillProcessOnCancellation,
			bool isUpdaterClientPackage,
			CancellationToken cancellationToken,
			IDeploymentLogger deploymentLogger)
		{
			cancellationToken.ThrowIfCancellationRequested();

			deploymentLogger?.LogInformation($"Running 'dpkg install' for package [{path}]. shouldKillProcessOnCancellation [{shouldKillProcessOnCancellation}] isUpdaterClientPackage [{isUpdaterClientPackage}]");
			logger.LogInformation("Running 'dpkg install' for package [{PackagePath}]. shouldKillProcessOnCancellation [{ShouldKillProcessOnCancellation}] isUpdaterClientPackage [{IsUpdaterClientPackage}]", path, shouldKillProcessOnCancellation, isUpdaterClientPackage);

			if (!string.IsNullOrEmpty(path) && !SafePathPattern.IsMatch(path))
			{
				throw new ArgumentException("The package path contains characters that are not allowed in a shell command.", nameof(path));
			}

			string packageArguments = string.Empty;
			if(isUpdaterClientPackage)
			{
				// crontab -l prints the current table and echo adds the install line. grep drops
				// the message crontab -l prints when the user has no table. sort | uniq keeps a
				// repeated request from adding the same line twice before crontab - replaces the
				// table. This shell only edits the table and exits; dpkg runs when the scheduled
				// minute comes.
				packageArguments = $"-c \"(crontab -l ; echo '{DateTimeHelper.GetNextMinuteCronExpression(DateTime.Now)} sudo dpkg -i {path}') | grep -v 'no crontab' | sort | uniq | crontab -\"";
			}
			else
			{
				packageArguments = "-c \"sudo dpkg -i " + path + "\"";
			}

			var currentExecutingDirectory = System.Environment.CurrentDirectory;
			var process = new Process
			{
				StartInfo = new ProcessStartInfo
				{
					FileName = "/bin/bash",
					Arguments = packageArguments,

					WorkingDirectory = currentExecutingDirectory,
					CreateNoWindow = true,
					ErrorDialog = false,
					UseShellExecute = false,
					RedirectStandardOutput = true,
					RedirectStandardError = true
				}
			};

			string processName;
			try
			{
				// The handlers are attached before Start so that no early output line is missed.
				process.ErrorDataReceived += new DataReceivedEventHandler((sender, err) => ErrorDataHandler(sender, err, deploymentLogger));
				process.OutputDataReceived += new DataReceivedEventHandler((sender, outLine) => OutputDataHandler(sender, outLine, deploymentLogger));

				process.Start();
				// Begin*ReadLine is valid only after Start. Reading both redirected pipes keeps
				// them from filling up and stalling the child.
				process.BeginErrorReadLine();
				process.BeginOutputReadLine();

				processName = process.ProcessName;
				deploymentLogger?.LogInformation($"Process '{processName}' has started with args '{args}' and process id {process.Id} with working directory '{currentExecutingDirectory}'");

				logger.LogInformation("Process '{ProcessName}' has started with args '{PackageArguments}' and process id {ProcessId} with working directory '{WorkingDirectory}'", processName, args, process.Id, currentExecutingDirectory);

				if (isUpdaterClientPackage)
				{
					deploymentLogger?.LogInformation("Triggering shutdown of the Updater Client service...");
					this.logger.LogInformation("Triggering shutdown of the Updater Client service...");

					// Tell the updater client to stop
					this.applicationLifetime.StopApplication();

					// Stopping the host is expected to cancel this token. The delay then throws an
					// OperationCanceledException, so no exit code is returned for the agent
					// package.
					await Task.Delay(TimeSpan.FromSeconds(60), cancellationToken);

					// If 60 seconds passes and the cancellation token has not been cancelled, that means cancellation has failed. Perform the same logic down below for what happens when cancellation is requested.
					cancellationToken.ThrowIfCancellationRequested();

					// Should not be able to reach this line of code, but just in case we do, throw an exception.
					throw new InvalidOperationException("Cancellation was not triggered after calling ApplicationLifetime.StopApplication()");
				}

				// The loop checks for cancellation once a second while the installer runs.
				while (!process.HasExited)
				{
					if (cancellationToken.IsCancellationRequested)
					{
						// When shouldKillProcessOnCancellation is false, the installer keeps
						// running, but the method still throws OperationCanceledException below.
						if (shouldKillProcessOnCancellation)
						{
							deploymentLogger?.LogWarning("Cancellation was requested before process [" + processName + "] completed.  This process and any child processes will be stopped.");
							this.logger.LogWarning("Cancellation was requested before process '{processName}' completed.  This process and any child processes will be stopped.", processName);
							try
							{
								// entireProcessTree also stops sudo and dpkg, which run as
								// children of bash. Kill failures are logged rather than thrown,
								// so the cancellation exception below is still the one raised.
								process.Kill(entireProcessTree: true);
								// 10 * 1_000 ms = 10 seconds.
								if (!process.WaitForExit(10 * 1_000))
								{
									deploymentLogger?.LogWarning("Process or its children did not stop in a timely manner.");
									this.logger.LogWarning("Process or its children did not stop in a timely manner.");
								}
							}
							catch (Exception ex)
							{
								// Catch exceptions and log them so we do not shut down the Updater Client service
								deploymentLogger?.LogWarning(ex, "Some processes were not able to be stopped.");
								this.logger.LogWarning(ex, "Some processes were not able to be stopped.");
							}
						}
						cancellationToken.ThrowIfCancellationRequested();
					}
					await Task.Delay(TimeSpan.FromSeconds(1));
				}

				deploymentLogger?.LogDebug("Process [" + process.ProcessName + "] has exited");
				logger.LogDebug("Process '{ProcessName}' has exited", processName);

				// This is the exit code of bash, which for -c is the status of its last command,
				// sudo dpkg -i.
				return process.ExitCode;
			}
			finally
			{
				// Runs on every path, including cancellation. Disposing releases the handle but
				// does not stop a process that is still running.
				process?.Dispose();
			}
		}
	

		/// <summary>
		/// Gets the list of currently installed programs.
		/// </summary>
		/// <returns>The list of currently installed programs.</returns>
		public IEnumerable<InstalledProductInfo> GetInstalledProgramInfos(IDeploymentLogger deploymentLogger)
		{
			// Only packages whose Maintainer line or Description synopsis line contains "privifen"
			// in any case are returned. Stanzas with no name or no Version line are skipped.
			List<InstalledProductInfo> installedProductInfos = new List<InstalledProductInfo>();

			// Splitting on "Package:" gives one chunk per stanza, each starting with the package
			// name. The text before the first "Package:" forms an extra chunk that the name check
			// below drops when it is blank.
			List<string> packages = fileSystem.File.ReadAllText("/var/lib/dpkg/status").Split("Package:").ToList();

			// This counts chunks, so it includes that leading chunk and packages from every
			// vendor.
			deploymentLogger?.LogDebug($"Detected [{packages.Count()}] locally installed packages.");
			logger.LogDebug("Detected [{LocallyInstalledPackageCount}] locally installed packages.", packages.Count());

			foreach (string package in packages)
			{
				var packageLines = package.Split(Environment.NewLine);
				string maintainer = packageLines.FirstOrDefault(l => l.ToLower().StartsWith("maintainer:")) ?? "";
				string description = packageLines.FirstOrDefault(l => l.ToLower().StartsWith("description:")) ?? "";
				// Example: the chunk " privifen-updater\nStatus: install ok installed\n..." gives
				// packageName "privifen-updater".
				string packageName = packageLines.First()?.Trim() ?? "";
				string version = packageLines.FirstOrDefault(l => l.ToLower().StartsWith("version:")) ?? "";

				if (string.IsNullOrWhiteSpace(packageName) || string.IsNullOrWhiteSpace(version))
				{
					continue;
				}

				if (maintainer.ToLower().Contains("privifen") || description.ToLower().Contains("privifen"))
				{


					installedProductInfos.Add(new InstalledProductInfo()
					{
						ProductName = packageName.Replace(Environment.NewLine, "").Substring(packageName.IndexOf(":") + 1).Trim(),
						ProductId = packageName.Replace(Environment.NewLine, "").Substring(packageName.IndexOf(":") + 1).Trim(),
						Version = version.Replace(Environment.NewLine, "").Substring(version.IndexOf(":") + 1).Trim()
					});
				}
			}

			deploymentLogger?.LogDebug($"Detected [{installedProductInfos.Count()}] locally installed Privifen packages: {JsonConvert.SerializeObject(installedProductInfos)}");
			logger.LogDebug("Detected [{InstalledProgramsCount}] locally installed Privifen packages: {PrivifenPackages}", installedProductInfos.Count(), JsonConvert.SerializeObject(installedProductInfos));

			return installedProductInfos;
		}

		/// <summary>
		/// Checks if a program is currently installed.
		/// </summary>
		/// <param name="productId">The product id to search on.</param>
		/// <returns>True if the program is installed, otherwise false.</returns>
		public bool IsProgramInstalled(string productId, IDeploymentLogger deploymentLogger)
		{
			// Matching is case-insensitive by id, then by name. Each check rereads the status
			// file, so a call can read it twice.
			if (GetInstalledProgramInfos(deploymentLogger).Any(p => p.ProductId.Equals(productId, StringComparison.InvariantCultureIgnoreCase)))
			{
				return true;
			}
			else if (GetInstalledProgramInfos(deploymentLogger).Any(p => p.ProductName.Equals(productId, StringComparison.InvariantCultureIgnoreCase)))
			{
				return true;
			}

			return false;
		}

		private void ErrorDataHandler(object sender, DataReceivedEventArgs errLine, IDeploymentLogger deploymentLogger)
		{
			// Data is null once the stream closes; null and blank lines are not logged. stderr
			// goes out as errors and stdout as debug.
			var message = errLine?.Data?.RemoveSpecialCharacters();
			if (!string.IsNullOrWhiteSpace(message))
			{
				deploymentLogger?.LogError(message);

				this.logger.LogError("InstallerError: {ErrorText}", message);
			}
		}

		private void OutputDataHandler(object sender, DataReceivedEventArgs outLine, IDeploymentLogger deploymentLogger)
		{
			var message = outLine?.Data?.RemoveSpecialCharacters();
			if (!string.IsNullOrWhiteSpace(message))
			{
				deploymentLogger?.LogDebug(message);

				this.logger.LogDebug("InstallerOutput: {OutputText}", message);
			}
		}

		/// <summary>
		/// Gets the list of currently installed programs by a provided product id.
		/// </summary>
		/// <param name="productId">The product id to search on.</param>
		/// <returns>The list of currently installed programs or an empty list if no programs are found.</returns>
		public IEnumerable<InstalledProductInfo> GetInstalledProgramInfosByProductId(string productId, IDeploymentLogger deploymentLogger)
		{
			List<InstalledProductInfo> matchingProductInfo = new List<InstalledProductInfo>();

			var installedSoftware = GetInstalledProgramInfos(deploymentLogger);

			// SingleOrDefault throws InvalidOperationException if more than one installed package
			// has this id.
			var matchingById = installedSoftware.SingleOrDefault(p => p.ProductId.Equals(productId, StringComparison.InvariantCultureIgnoreCase));
			if (matchingById is not null)
			{
				matchingProductInfo.Add(matchingById);
			}


			var matchingByName = installedSoftware.Where(p => p != matchingById && p.ProductName.Equals(productId, StringComparison.InvariantCultureIgnoreCase));
			if (matchingByName.Any())
			{
				matchingProductInfo.AddRange(matchingByName);
			}

			return matchingProductInfo;
		}

	}
}
