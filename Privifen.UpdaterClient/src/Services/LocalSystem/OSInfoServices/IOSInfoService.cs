/*
 * Contract for reading an OSInfo, plus a separate asynchronous yes-or-no check of operating-system
 * requirements; both can be cancelled.
 */
using Privifen.DeviceUpdater.Models.ClientStatus;
using System.Threading;
using System.Threading.Tasks;

namespace Privifen.UpdaterClient.Services.LocalSystem.OSInfoServices;

public interface IOSInfoService
{
    public Task<OSInfo> GetOsInfoAsync(CancellationToken cancellationToken);
    public Task<bool> VerifyOSRequirementsAsync(CancellationToken cancellationToken);
}
