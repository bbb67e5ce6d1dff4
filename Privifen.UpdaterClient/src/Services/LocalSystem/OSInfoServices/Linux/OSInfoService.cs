using Privifen.DeviceUpdater.Models.ClientStatus;
using Privifen.UpdaterClient.Services.LocalSystem.CommandLineServices;
using Privifen.UpdaterClient.Utility;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Privifen.UpdaterClient.Services.LocalSystem.OSInfoServices.Linux
{
	/// <summary>
	/// Builds OSInfo from hostnamectl and /etc/os-release output. Platform is always "Linux".
	/// </summary>
	public class OSInfoService : IOSInfoService
	{
		private readonly ILogger<OSInfoService> logger;
		private readonly ICommandLineService commandLineService;
		private readonly AsyncLazy<OSInfo> osInfoLazy;

		public OSInfoService(
			ILogger<OSInfoService> logger,
			ICommandLineService commandLineService)
		{
			this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
			this.commandLineService = commandLineService ?? throw new ArgumentNullException(nameof(commandLineService));
			this.osInfoLazy = new AsyncLazy<OSInfo>(GetOsInfoValueAsync);
		}

		/// <summary>
		/// Used to get OS info.
		/// </summary>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>A task containing the os info.</returns>
		public Task<OSInfo> GetOsInfoAsync(
			CancellationToken cancellationToken)
		{
			return osInfoLazy.GetValueAsync(cancellationToken);
		}

		public Task<bool> VerifyOSRequirementsAsync(CancellationToken cancellationToken)
		{
			// No minimum version is checked on Linux; this always reports true.
			return Task.FromResult(true);
		}

		public async Task<OSInfo> GetOsInfoValueAsync(CancellationToken cancellationToken)
		{
			OSInfo osInfo = new OSInfo();

			// Both commands run with throwOnNonZeroExitCode: true, one after the other, before
			// any output is parsed.
			var hostnamectlResponse = await commandLineService.RunCommandAsync(
				command: "hostnamectl",
				cancellationToken,
				throwOnNonZeroExitCode: true);

			var getOsReleaseResult = await commandLineService.RunCommandAsync(
				command: "cat /etc/os-release",
				cancellationToken,
				throwOnNonZeroExitCode: true);

			/*
				Sample `hostnamectl` response
				Static hostname: devicename
				Icon name: computer-desktop
				Chassis: desktop
				Machine ID: 73aae1f81471429eb0914c16ca6499cf
				Boot ID: cd480f3bb59747ac9db93e9cc4a6103a
				Operating System: Ubuntu 24.04.2 LTS         
				Kernel: Linux 6.11.0-26-generic
				Architecture: x86-64
				Hardware Vendor: Dell Inc.
				Hardware Model: OptiPlex 7010
				Firmware Version: A25
				Firmware Date: Tue 2019-06-18
				Firmware Age: 5y 11month 3d
			*/

			/*
				Sample `cat /etc/os-release` response

				PRETTY_NAME="Ubuntu 24.04.2 LTS"
				NAME="Ubuntu"
				VERSION_ID="24.04"
				VERSION="24.04.2 LTS (Noble Numbat)"
				VERSION_CODENAME=noble
				ID=ubuntu
				ID_LIKE=debian
				HOME_URL="https://www.ubuntu.com/"
				SUPPORT_URL="https://help.ubuntu.com/"
				BUG_REPORT_URL="https://bugs.launchpad.net/ubuntu/"
				PRIVACY_POLICY_URL="https://www.ubuntu.com/legal/terms-and-policies/privacy-policy"
				UBUNTU_CODENAME=noble
				LOGO=ubuntu-logo
			*/

			osInfo.Platform = Constants.Platform.Linux;
			// Example: PRETTY_NAME="Ubuntu 24.04.2 LTS" gives Name "Ubuntu 24.04.2 LTS",
			// VERSION_ID="24.04" gives Version "24.04", and "Kernel: Linux 6.11.0-26-generic"
			// gives KernelVersion "Linux 6.11.0-26-generic".
			osInfo.Name = TryGetValueFromOSReleaseResponse(osReleaseOutput: getOsReleaseResult.StandardOutput, key: "PRETTY_NAME");
			osInfo.Version = TryGetValueFromOSReleaseResponse(osReleaseOutput: getOsReleaseResult.StandardOutput, key: "VERSION_ID");
			osInfo.KernelVersion = TryGetValueFromHostnamectlResponse(hostnamectlOutput: hostnamectlResponse.StandardOutput, key: "Kernel");

			return osInfo;
		}

		/// <summary>
		/// Tries to get the value from the command line output of 'hostnamectl'
		/// </summary>
		/// <param name="hostnamectlOutput">The full standard output from 'hostnamectl'</param>
		/// <param name="key">The key to look for in the result</param>
		/// <returns>The value found or an empty string</returns>
		private string TryGetValueFromHostnamectlResponse(string hostnamectlOutput, string key)
		{
			/*
				Sample `hostnamectl` response
				Static hostname: devicename
				Icon name: computer-desktop
				Chassis: desktop
				Machine ID: 73aae1f81471429eb0914c16ca6499cf
				Boot ID: cd480f3bb59747ac9db93e9cc4a6103a
				Operating System: Ubuntu 24.04.2 LTS         
				Kernel: Linux 6.11.0-26-generic
				Architecture: x86-64
				Hardware Vendor: Dell Inc.
				Hardware Model: OptiPlex 7010
				Firmware Version: A25
				Firmware Date: Tue 2019-06-18
				Firmware Age: 5y 11month 3d
			*/
			foreach (var outputLine in hostnamectlOutput.Split(Environment.NewLine))
			{
				var outputLineSplit = outputLine.Trim().Split(':');
				if (outputLineSplit.Length >= 2)
				{
					// The key only has to appear inside the label, in any case, and the first such
					// line wins. Only the text between the first and second ':' is returned.
					if (outputLineSplit[0].ToLower().Contains(key.ToLower()))
					{
						return outputLineSplit[1].Trim();
					}
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// Tries to get the value from the command line output of 'cat /etc/os-release'
		/// </summary>
		/// <param name="osReleaseOutput">The full standard output from 'cat /etc/os-release'</param>
		/// <param name="key">The key to look for in the result</param>
		/// <returns>The value found or an empty string</returns>
		private string TryGetValueFromOSReleaseResponse(string osReleaseOutput, string key)
		{
			/*
				Sample `cat /etc/os-release` response

				PRETTY_NAME="Ubuntu 24.04.2 LTS"
				NAME="Ubuntu"
				VERSION_ID="24.04"
				VERSION="24.04.2 LTS (Noble Numbat)"
				VERSION_CODENAME=noble
				ID=ubuntu
				ID_LIKE=debian
				HOME_URL="https://www.ubuntu.com/"
				SUPPORT_URL="https://help.ubuntu.com/"
				BUG_REPORT_URL="https://bugs.launchpad.net/ubuntu/"
				PRIVACY_POLICY_URL="https://www.ubuntu.com/legal/terms-and-policies/privacy-policy"
				UBUNTU_CODENAME=noble
				LOGO=ubuntu-logo
			*/
			foreach (var outputLine in osReleaseOutput.Split(Environment.NewLine))
			{
				var outputLineSplit = outputLine.Trim().Split('=');
				if (outputLineSplit.Length >= 2)
				{
					// This is a substring match, so line order matters: key "NAME" would hit
					// PRETTY_NAME before NAME. Quotes are removed, and text after a second '=' is
					// dropped.
					if (outputLineSplit[0].ToLower().Contains(key.ToLower()))
					{
						return outputLineSplit[1].Trim().Replace("\"", "");
					}
				}
			}

			return string.Empty;
		}
	}
}
