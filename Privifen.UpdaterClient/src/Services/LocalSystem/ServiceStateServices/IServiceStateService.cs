/*
 * Declares one cancellable asynchronous query that yields a sequence of InstalledServiceInfo
 * records.
 */
using Privifen.DeviceUpdater.Models.ClientStatus;

namespace Privifen.UpdaterClient.Services.LocalSystem.ServiceStateServices;

public interface IServiceStateService
{
    public Task<IEnumerable<InstalledServiceInfo>> GetInstalledServiceInfoAsync(CancellationToken cancellationToken);
}
