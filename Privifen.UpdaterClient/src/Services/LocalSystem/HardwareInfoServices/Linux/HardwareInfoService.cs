/*
 * Reports the machine's CPU architecture on Linux. It runs dpkg's print-architecture command
 * through the command-line service and stores the trimmed output on a new MachineInfo. Only
 * Architecture is filled in. The command runs with throwOnNonZeroExitCode set, so a failing
 * command is handled by the command-line service rather than being parsed here.
 */
using Privifen.DeviceUpdater.Models.ClientStatus;
using Privifen.UpdaterClient.Services.LocalSystem.CommandLineServices;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Privifen.UpdaterClient.Services.LocalSystem.HardwareInfoServices.Linux
{
	public class HardwareInfoService : IHardwareInfoService
	{
		private readonly ILogger<HardwareInfoService> logger;
		private readonly ICommandLineService commandLineService;

		public HardwareInfoService(
			ILogger<HardwareInfoService> logger,
			ICommandLineService commandLineService)
		{
			this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
			this.commandLineService = commandLineService ?? throw new ArgumentNullException(nameof(commandLineService));
		}

		/// <summary>
		/// Used to get the underlying physical hardware info.
		/// </summary>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>A task containing the machine info.</returns>
		public async Task<MachineInfo> GetMachineInfoAsync(
			CancellationToken cancellationToken)
		{
			MachineInfo machineInfo = new MachineInfo();

			var architectureResult = await commandLineService.RunCommandAsync(
				command: "dpkg --print-architecture",
				cancellationToken,
				throwOnNonZeroExitCode: true);

			// Trim removes the trailing newline from the output, so "amd64\n" becomes "amd64".
			machineInfo.Architecture = architectureResult.StandardOutput.Trim();

			return machineInfo;
		}
	}
}
