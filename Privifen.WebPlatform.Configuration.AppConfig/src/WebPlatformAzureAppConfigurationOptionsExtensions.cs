using Microsoft.Extensions.Configuration.AzureAppConfiguration;

namespace Privifen.WebPlatform.Configuration.AppConfig;

/// <summary>
/// Extensions to <see cref="AzureAppConfigurationOptions"/>
/// to aid in using Azure App Configuration as part of the
/// Privifen Web Platform.
/// </summary>
public static class WebPlatformAzureAppConfigurationOptionsExtensions
{
    /// <summary>
    /// The prefix used to filter for the application that
    /// is being built.
    /// </summary>
    public const string KeyPrefix = "WebPlatform";

    /// <summary>
    /// The common configuration values, which are stripped
    /// of their prefix.
    /// </summary>
    private const string CommonKeyPrefix = "Common";

    /// <summary>
    /// Adds selectors for <c>&lt;<see cref="KeyPrefix"/>&gt;:*</c> and
    /// <c>Common:ServiceLocations:*</c>, trims <c>Common:</c> from the keys,
    /// and registers <c>&lt;<see cref="KeyPrefix"/>&gt;:Sentinel</c> to refresh all values.
    /// </summary>
    /// <param name="options">The options to modify.</param>
    /// <returns>
    /// The <paramref name="options"/> object which will be
    /// modified.
    /// </returns>
    public static AzureAppConfigurationOptions SelectPrivifenWebPlatformKeyPrefixes(
        this AzureAppConfigurationOptions options)
    {
        ArgumentNullException.ThrowIfNull(options);

        options.Select($"{KeyPrefix}:*");
        options.Select($"{CommonKeyPrefix}:ServiceLocations:*");
        // Only Common: is trimmed, so Common:ServiceLocations:Api is read as ServiceLocations:Api,
        // while WebPlatform keys keep their prefix.
        options.TrimKeyPrefix($"{CommonKeyPrefix}:");
        options.ConfigureRefresh(o =>
        {
            // Only a change to the sentinel triggers a reload, which then refreshes every selected
            // key, so update the sentinel after the other values. It is checked at most every 15
            // minutes.
            o.Register($"{KeyPrefix}:Sentinel", refreshAll: true)
                .SetCacheExpiration(TimeSpan.FromMinutes(15));
        });

        return options;
    }
}
