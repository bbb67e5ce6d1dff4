namespace Privifen.ServicePlatform.Hosting.Environment;

public interface IWebHostEnvironmentSettings
{
    /// <summary>
    /// In WebHostEnvironmentSettings it is computed once, when the instance is created.
    /// </summary>
    public HostingMode HostingMode { get; }
}
