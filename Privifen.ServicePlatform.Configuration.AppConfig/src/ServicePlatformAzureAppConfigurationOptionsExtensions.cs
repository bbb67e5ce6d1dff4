using System;
using Microsoft.Extensions.Configuration.AzureAppConfiguration;

namespace Privifen.ServicePlatform.Configuration.AppConfig;

/// <summary>
/// Extensions for the <see cref="AzureAppConfigurationOptions"/> class.
/// </summary>
public static class ServicePlatformAzureAppConfigurationOptionsExtensions
{
    /// <summary>
    /// Equals "ServicePlatform", the root of both the selected keys and the sentinel key.
    /// </summary>
    public const string KeyPrefix = nameof(ServicePlatform);
    private const string CommonKeyPrefix = "Common";

    /// <summary>
    /// Specifies the Key settings in Azure App Configuration that should be loaded and configures Refresh settings.
    /// </summary>
    /// <param name="options">Configuration object in which you can change defaults and trims the Key prefix.</param>
    public static AzureAppConfigurationOptions SelectPrivifenServicePlatformKeyPrefixes(this AzureAppConfigurationOptions options)
    {
        ArgumentNullException.ThrowIfNull(options);

        static string GetKeyFilter(string keyPrefix) => $"{keyPrefix}:*";

        static string GetSentinelKey(string keyPrefix) => $"{keyPrefix}:Sentinel";

        static void SelectKeysWithLabel(AzureAppConfigurationOptions o, string label)
        {
            o.Select(GetKeyFilter(ServicePlatformAzureAppConfigurationOptionsExtensions.KeyPrefix), label);
            o.Select(GetKeyFilter($"{ServicePlatformAzureAppConfigurationOptionsExtensions.CommonKeyPrefix}:ServiceLocations"), label);
            // Turns Common:ServiceLocations:X into ServiceLocations:X; ServicePlatform keys keep
            // their prefix.
            o.TrimKeyPrefix($"{ServicePlatformAzureAppConfigurationOptionsExtensions.CommonKeyPrefix}:");
            // A change to ServicePlatform:Sentinel reloads every selected key, not only the
            // sentinel. The store is checked for that change at most once every 15 minutes.
            o.ConfigureRefresh(o => o.Register(GetSentinelKey(ServicePlatformAzureAppConfigurationOptionsExtensions.KeyPrefix), refreshAll: true).SetCacheExpiration(TimeSpan.FromMinutes(15)));
        }

        // Only keys without a label are loaded.
        SelectKeysWithLabel(options, LabelFilter.Null);

        return options;
    }
}
