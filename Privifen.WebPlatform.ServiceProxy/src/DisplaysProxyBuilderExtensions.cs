using System;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace Privifen.WebPlatform.ServiceProxy;

/// <summary>
/// Extensions for <see cref="ServiceProxyBuilder"/>.
/// </summary>
public static class DisplaysProxyBuilderExtensions
{
    /// <summary>
    /// The default proxy name for Displays.
    /// </summary>
    public const string ProxyName = "Displays";

    /// <summary>
    /// The default <see cref="ServiceProxyOptions.BaseRoute"/> value for Displays.
    /// </summary>
    public static readonly PathString BaseRoute = "/displays";

    /// <summary>
    /// Adds a proxy for the Displays service.
    /// </summary>
    /// <exception cref="ArgumentNullException"></exception>
    public static ServiceProxyBuilder AddDisplays(this ServiceProxyBuilder proxyBuilder, Action<ServiceProxyOptions, IServiceProvider> configureOptions)
    {
        ArgumentNullException.ThrowIfNull(proxyBuilder);
        ArgumentNullException.ThrowIfNull(configureOptions);

        // "Displays" also names the options, the HTTP client, and the route and cluster ids, so
        // renaming it changes all of them.
        return proxyBuilder.AddServiceProxy(ProxyName, (o, sp) =>
        {
            // This is set before the caller's delegate, which may still override it. Because it is
            // non-empty, the lowercase name default never applies.
            o.BaseRoute = BaseRoute;

            configureOptions(o, sp);
        });
    }
}
