/*
 * Contract that asynchronously produces a MachineInfo and honors a cancellation token.
 */
using Privifen.DeviceUpdater.Models.ClientStatus;
using System.Threading;
using System.Threading.Tasks;

namespace Privifen.UpdaterClient.Services.LocalSystem.HardwareInfoServices;

public interface IHardwareInfoService
{
    public Task<MachineInfo> GetMachineInfoAsync(CancellationToken cancellationToken);
}
