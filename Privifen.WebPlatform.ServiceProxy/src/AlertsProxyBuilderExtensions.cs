using System;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace Privifen.WebPlatform.ServiceProxy;

/// <summary>
/// Extensions for <see cref="ServiceProxyBuilder"/>.
/// </summary>
public static class AlertsProxyBuilderExtensions
{
    /// <summary>
    /// The default proxy name for Alerts.
    /// </summary>
    public const string ProxyName = "AlertsService";

    /// <summary>
    /// The default <see cref="ServiceProxyOptions.BaseRoute"/> value for Alerts.
    /// </summary>
    public static readonly PathString BaseRoute = "/alertsservice";

    /// <summary>
    /// Adds a proxy for the Alerts service.
    /// </summary>
    /// <exception cref="ArgumentNullException"></exception>
    public static ServiceProxyBuilder AddAlerts(this ServiceProxyBuilder proxyBuilder, Action<ServiceProxyOptions, IServiceProvider> configureOptions)
    {
        ArgumentNullException.ThrowIfNull(proxyBuilder);
        ArgumentNullException.ThrowIfNull(configureOptions);

        // The name "AlertsService" also names the options, the HTTP client, and the route and
        // cluster ids used by YARP.
        return proxyBuilder.AddServiceProxy(ProxyName, (o, sp) =>
        {
            // This is set before the caller's delegate, which may override it. Because it is
            // non-empty, PostConfigure never substitutes the lowercase name.
            o.BaseRoute = BaseRoute;

            configureOptions(o, sp);
        });
    }
}
