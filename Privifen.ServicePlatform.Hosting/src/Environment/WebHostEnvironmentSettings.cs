using System.Diagnostics;

namespace Privifen.ServicePlatform.Hosting.Environment;

/// <summary>
/// Finds the hosting mode of the current process. It needs nothing from the host, so it can be
/// made before the host is built.
/// </summary>
public class WebHostEnvironmentSettings : IWebHostEnvironmentSettings
{
    public HostingMode HostingMode { get; } =
        Debugger.IsAttached ? HostingMode.Debugging
        : OperatingSystem.IsWindows() && !System.Environment.UserInteractive ? HostingMode.WindowsService
        : HostingMode.Cli;
}
