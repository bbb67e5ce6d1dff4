namespace Privifen.ServicePlatform.Hosting.Environment;

/// <summary>
/// How the service process is hosted.
/// </summary>
public enum HostingMode
{
    /// <summary>Started as a plain program, from a shell or a service manager other than Windows'.</summary>
    Cli,

    /// <summary>Started under a debugger.</summary>
    Debugging,

    /// <summary>Started by the Windows service control manager.</summary>
    WindowsService,
}
