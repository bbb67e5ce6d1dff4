using Privifen.DeviceUpdater.Models.ClientStatus;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Privifen.UpdaterClient.Services.LocalSystem.HardwareInfoServices.Windows
{
	public class HardwareInfoService : IHardwareInfoService
	{
		/// <summary>
		/// Used to get the underlying physical hardware info.
		/// </summary>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>A task containing the machine info.</returns>
		public Task<MachineInfo> GetMachineInfoAsync(CancellationToken cancellationToken)
		{
			// Reports the bitness of the OS, not of this process, as "x64" or "x86".
			return Task.FromResult(new MachineInfo()
			{
				Architecture = Environment.Is64BitOperatingSystem ? "x64" : "x86"
			});
		}
	}
}
