/*
 * Declares one cancellable asynchronous call that produces the updater client's ClientStatusInfo.
 */
using Privifen.DeviceUpdater.Models.ClientStatus;

namespace Privifen.UpdaterClient.Services.Status;

public interface IStatusService
{
    public Task<ClientStatusInfo> GetUpdaterClientStatusAsync(CancellationToken cancellationToken);
}
