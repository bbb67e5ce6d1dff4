using Microsoft.Extensions.Configuration.AzureAppConfiguration;

namespace Privifen.Identity.Configuration.AppConfig;

/// <summary>
/// These are extensions to the <see cref="AzureAppConfigurationOptions"/> class that help ensure all the other Privifen
/// configurations can easily be scoped to Privifen.
/// </summary>
public static class IdentityAzureAppConfigurationOptionsExtensions
{
    public const string KeyPrefix = "Identity";
    private const string CommonKeyPrefix = "Common";

    /// <summary>
    /// Does the specific mapping to only get the configurations that the Privifen Identity Configuration is interested in.
    /// </summary>
    public static AzureAppConfigurationOptions SelectPrivifenIdentityKeyPrefixes(
        this AzureAppConfigurationOptions options)
    {
        ArgumentNullException.ThrowIfNull(options);

        // Only unlabeled keys load.
        options.Select($"{KeyPrefix}:*", LabelFilter.Null);
        options.Select($"{CommonKeyPrefix}:ServiceLocations:*", LabelFilter.Null);
        // Strips "Common:" so shared keys load as ServiceLocations:...; Identity keys keep their
        // prefix.
        options.TrimKeyPrefix($"{CommonKeyPrefix}:");

        // A changed sentinel reloads every selected key, checked at most every fifteen minutes.
        options.ConfigureRefresh(o => { o.Register($"{KeyPrefix}:Sentinel", true).SetCacheExpiration(TimeSpan.FromMinutes(15)); });

        return options;
    }
}
