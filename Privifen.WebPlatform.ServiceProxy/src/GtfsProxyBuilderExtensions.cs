using System;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace Privifen.WebPlatform.ServiceProxy;

/// <summary>
/// Extensions for <see cref="ServiceProxyBuilder"/>.
/// </summary>
public static class GtfsProxyBuilderExtensions
{
    /// <summary>
    /// The default proxy name for Gtfs.
    /// </summary>
    public const string ProxyName = "Gtfs";

    /// <summary>
    /// The default <see cref="ServiceProxyOptions.BaseRoute"/> value for Gtfs.
    /// </summary>
    public static readonly PathString BaseRoute = "/Gtfs";

    /// <summary>
    /// Adds a proxy for the Gtfs service.
    /// </summary>
    /// <exception cref="ArgumentNullException"></exception>
    public static ServiceProxyBuilder AddGtfs(this ServiceProxyBuilder proxyBuilder, Action<ServiceProxyOptions, IServiceProvider> configureOptions)
    {
        ArgumentNullException.ThrowIfNull(proxyBuilder);
        ArgumentNullException.ThrowIfNull(configureOptions);

        // "Gtfs" also names the options, the HTTP client, and the "Gtfs-route" and "Gtfs-cluster"
        // ids.
        return proxyBuilder.AddServiceProxy(ProxyName, (o, sp) =>
        {
            // This keeps the capital G that the lowercase default "/gtfs" would drop. It is set
            // before the caller's delegate, which may still override it.
            o.BaseRoute = BaseRoute;

            configureOptions(o, sp);
        });
    }
}
