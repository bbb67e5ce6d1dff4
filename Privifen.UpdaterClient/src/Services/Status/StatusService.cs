using System.Reflection;
using Privifen.DeviceUpdater.Models.ClientStatus;
using Privifen.UpdaterClient.Services.Config;
using Privifen.UpdaterClient.Services.LocalSystem.HardwareInfoServices;
using Privifen.UpdaterClient.Services.LocalSystem.OSInfoServices;
using Privifen.UpdaterClient.Services.LocalSystem.ServiceStateServices;
using Privifen.UpdaterClient.Services.LocalSystem.SystemProgramsServices;

namespace Privifen.UpdaterClient.Services.Status;

/// <summary>
/// Gathers this machine's status: its device id, the client's version, hardware, OS, installed
/// products and the state of its services.
/// </summary>
public class StatusService(
    IConfigService configService,
    IHardwareInfoService hardwareInfoService,
    IOSInfoService oSInfoService,
    ISystemProgramsService systemProgramsService,
    IServiceStateService serviceStateService) : IStatusService
{
    /// <summary>
    /// Read once per process. It is empty when the assembly carries no informational version.
    /// </summary>
    private static readonly string ClientVersion =
        typeof(StatusService).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion ?? string.Empty;

    /// <summary>
    /// The awaits below run one after another, in the order written.
    /// </summary>
    public async Task<ClientStatusInfo> GetUpdaterClientStatusAsync(CancellationToken cancellationToken)
    {
        var config = await configService.GetOrCreateConfigAsync(cancellationToken);

        return new ClientStatusInfo
        {
            DeviceId = config.ClientId.ToString(),
            ClientVersion = ClientVersion,
            MachineInfo = await hardwareInfoService.GetMachineInfoAsync(cancellationToken),
            OsInfo = await oSInfoService.GetOsInfoAsync(cancellationToken),
            InstalledProducts = { systemProgramsService.GetInstalledProgramInfos(null!) },
            InstalledServices = { await serviceStateService.GetInstalledServiceInfoAsync(cancellationToken) },
        };
    }
}
