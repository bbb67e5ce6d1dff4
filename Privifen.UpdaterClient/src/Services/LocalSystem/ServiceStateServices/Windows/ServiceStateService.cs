using Privifen.DeviceUpdater.Models.ClientStatus;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;

namespace Privifen.UpdaterClient.Services.LocalSystem.ServiceStateServices.Windows
{
	public class ServiceStateService : IServiceStateService
	{
		/// <summary>
		/// Used to get a list of installed services.
		/// </summary>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>A list of installed services.</returns>
		public Task<IEnumerable<InstalledServiceInfo>> GetInstalledServiceInfoAsync(CancellationToken cancellationToken)
		{
			// Only services whose service name contains "privifen" in any case are returned. Where
			// and Select are deferred, so Status is read when the caller enumerates the result.
			return Task.FromResult(ServiceController.GetServices().Where(serviceInfo => serviceInfo.ServiceName.Contains("privifen", StringComparison.OrdinalIgnoreCase)).Select(service =>
				new InstalledServiceInfo
				{
					ServiceName = service.ServiceName,
					ServiceStatus = service.Status.ToString()
				}));
		}
	}
}
