namespace Privifen.UpdaterClient.WebHost.Linux.Options
{
    /// <summary>
    /// The data model for any service locations that are customizable.
    /// </summary>
    public class ServiceLocations
    {
    }
}
