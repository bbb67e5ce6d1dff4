/*
 * Describes the Windows host from Environment.OSVersion and checks it against a minimum version.
 * OS info is built fresh on each call and runs no external commands. The requirement check passes
 * only for version 10.0 or later. If the check throws, it logs the error and returns false
 * instead.
 */
using Privifen.DeviceUpdater.Models.ClientStatus;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Privifen.UpdaterClient.Services.LocalSystem.OSInfoServices.Windows
{
	public class OSInfoService : IOSInfoService
	{
		private readonly ILogger<OSInfoService> logger;

		public OSInfoService(
			ILogger<OSInfoService> logger)
		{
			this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
		}

		/// <summary>
		/// Used to get OS info.
		/// </summary>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>A task containing the os info.</returns>
		public Task<OSInfo> GetOsInfoAsync(CancellationToken cancellationToken)
		{
			// Name holds the PlatformID enum name, for example "Win32NT", and KernelVersion holds
			// the full version string.
			return Task.FromResult(new OSInfo
			{
				Platform = Constants.Platform.Windows,
				Version = Environment.OSVersion.Version.ToString(),
				Name = Environment.OSVersion.Platform.ToString(),
				KernelVersion = Environment.OSVersion.VersionString
			});
		}

		public Task<bool> VerifyOSRequirementsAsync(CancellationToken cancellationToken)
        {
			return Task.FromResult(VerifyMinimumOSVersion(out _));
		}

		private bool VerifyMinimumOSVersion(out Version version)
        {
			version = Environment.OSVersion.Version;

            try
            {

				logger.LogDebug($"Windows OS detected. Version: [{version}]");
				// Versions compare component by component, so 10.0.19045 passes and 6.3.9600
				// fails.
				return version >=  new Version(10, 0);

			}
			catch (Exception ex)
            {
				logger.LogError(ex, "Error performing OS minimum version check");
				return false;
            }
		}
	}
}
