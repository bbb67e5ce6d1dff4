namespace Privifen.UpdaterClient.WebHost.Linux.Options
{
    /// <summary>
    /// The data model for any service locations that are customizable.
    /// </summary>
    public class ServiceLocations
    {
        /// <summary>The identity server that token requests go to.</summary>
        public Uri? IdentityServerBaseUri { get; set; }

        /// <summary>The Fusion server.</summary>
        public Uri? FusionBaseUri { get; set; }
    }
}
