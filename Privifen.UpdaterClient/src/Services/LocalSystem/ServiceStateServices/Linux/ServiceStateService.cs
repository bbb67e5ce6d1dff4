using Privifen.DeviceUpdater.Models.ClientStatus;
using Privifen.UpdaterClient.Services.LocalSystem.CommandLineServices;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Privifen.UpdaterClient.Services.LocalSystem.ServiceStateServices.Linux
{
	/// <summary>
	/// Lists vendor services by parsing systemctl list-units output.
	/// </summary>
	public class ServiceStateService : IServiceStateService
	{
		private readonly ILogger<ServiceStateService> logger;
		private readonly ICommandLineService commandLineService;

		public ServiceStateService(
			ILogger<ServiceStateService> logger,
			ICommandLineService commandLineService)
		{
			this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
			this.commandLineService = commandLineService ?? throw new ArgumentNullException(nameof(commandLineService));
		}

		/// <summary>
		/// Used to get a list of installed services.
		/// </summary>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>A list of installed services.</returns>
		public async Task<IEnumerable<InstalledServiceInfo>> GetInstalledServiceInfoAsync(
			CancellationToken cancellationToken)
		{
			// --all includes inactive and failed units, not only running ones.
			var result = await commandLineService.RunCommandAsync(
					command: "systemctl list-units --type=service --all",
					cancellationToken,
					throwOnNonZeroExitCode: true);

			return ParseSystemCtlListUnitsResponse(result.StandardOutput);
		}

		/// <summary>Parse the result of the command line request for 'systemctl list-units --type=service --all'</summary>
		/// <remarks>
		/// <para>Result of 'systemctl list-units --type=service --all'</para>
		/// <para>UNIT																			visable						    LOAD			ACTIVE			SUB					DESCRIPTION</para>
		/// <para>accounts-daemon.service														loaded							active			running				Accounts Service</para>
		/// <para>alsa-state.service															loaded							activating		start				Manage Sound Card State (restore and store)</para>
		/// <para>alsa-utils.service															loaded							inactive		dead				Store Sound Card State</para>
		/// <para>apparmor.service																loaded							active			exited				Load AppArmor profiles</para>
		/// <para>apport.service																loaded							active			exited				LSB: automatic crash report generation</para>
		/// <para>avahi-daemon.service															loaded							failed			failed				Avahi mDNS/DNS-SD Stack</para>
		/// <para>blk-availability.service														loaded							active			exited				Availability of block devices</para>
		/// <para>bluetooth.service																loaded							inactive		dead				Bluetooth service</para>
		/// <para>bolt.service																	loaded							inactive		dead				Thunderbolt system service</para>
		/// <para>colord.service																loaded							inactive		dead				Manage, Install and Generate Color Profiles</para>
		/// <para>console-setup.service															loaded							active			exited				Set console font and keymap</para>
		/// <para>--></para>
		/// <para>Sample result of 'systemctl list-units --type=service --all | grep "privifen"'</para>
		/// <para>privifen-updater.service													loaded							active			running				Privifen Device Updater Service</para>
		/// </remarks>
		/// <param name="systemctlOutput">The output from the the 'systemctl list-units --type=service --all' command</param>
		private List<InstalledServiceInfo> ParseSystemCtlListUnitsResponse(string systemctlOutput)
		{
			var foundServices = new List<InstalledServiceInfo>();
			var commandOutputLines = systemctlOutput.Split(Environment.NewLine);
			foreach (var outputLine in commandOutputLines)
			{
				// The match is on the whole line, so a unit whose description, not its name,
				// contains "privifen" is also picked up.
				if (outputLine.ToLower().Contains("privifen"))
				{
					// Tabs become spaces and empty tokens are dropped, so column padding of any
					// width collapses.
					var lineWords = outputLine.Replace("\t", " ").Split(" ").Where(p => !string.IsNullOrWhiteSpace(p)).ToArray();
					// Five tokens means UNIT, LOAD, ACTIVE, SUB and at least one description word;
					// shorter lines are skipped. Example: "privifen-updater.service loaded active
					// running Privifen Device Updater Service" gives name
					// "privifen-updater.service" and status "running".
					if (lineWords.Length >= 5)
					{
						// Index 3 is the SUB column (running, exited, dead), not ACTIVE.
						var newServiceInfo = new InstalledServiceInfo
						{
							ServiceName = lineWords[0],
							ServiceStatus = lineWords[3]
						};
						foundServices.Add(newServiceInfo);
					}
				}
			}
			return foundServices;
		}
	}
}
