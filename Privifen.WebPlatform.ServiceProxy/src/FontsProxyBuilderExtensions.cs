using System;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace Privifen.WebPlatform.ServiceProxy;

/// <summary>
/// Extensions for <see cref="ServiceProxyBuilder"/>.
/// </summary>
public static class FontsProxyBuilderExtensions
{
    /// <summary>
    /// The default proxy name for FontsServer.
    /// </summary>
    public const string ProxyName = "fonts";

    /// <summary>
    /// The default <see cref="ServiceProxyOptions.BaseRoute"/> value for FontsServer.
    /// </summary>
    public static readonly PathString BaseRoute = "/fontsapi";

    /// <summary>
    /// Adds a proxy for the FontsServer service.
    /// </summary>
    /// <exception cref="ArgumentNullException"></exception>
    public static ServiceProxyBuilder AddFontsServer(this ServiceProxyBuilder proxyBuilder, Action<ServiceProxyOptions, IServiceProvider> configureOptions)
    {
        ArgumentNullException.ThrowIfNull(proxyBuilder);
        ArgumentNullException.ThrowIfNull(configureOptions);

        // The name "fonts" also names the options, the HTTP client, and the route and cluster ids.
        return proxyBuilder.AddServiceProxy(ProxyName, (o, sp) =>
        {
            // This is needed because the name-based default would be "/fonts", not "/fontsapi". It
            // is set first so the caller's delegate may still override it.
            o.BaseRoute = BaseRoute;

            configureOptions(o, sp);
        });
    }
}
