using System;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace Privifen.WebPlatform.ServiceProxy;

/// <summary>
/// Extensions for <see cref="ServiceProxyBuilder"/>.
/// </summary>
public static class MediaLibraryProxyBuilderExtensions
{
    /// <summary>
    /// The default proxy name for MediaLibrary.
    /// </summary>
    public const string ProxyName = "MediaLibrary";

    /// <summary>
    /// The default <see cref="ServiceProxyOptions.BaseRoute"/> value for MediaLibrary.
    /// </summary>
    public static readonly PathString BaseRoute = "/medialibrary";

    /// <summary>
    /// Adds a proxy for the MediaLibrary service.
    /// </summary>
    /// <exception cref="ArgumentNullException"></exception>
    public static ServiceProxyBuilder AddMediaLibraryServer(this ServiceProxyBuilder proxyBuilder, Action<ServiceProxyOptions, IServiceProvider> configureOptions)
    {
        ArgumentNullException.ThrowIfNull(proxyBuilder);
        ArgumentNullException.ThrowIfNull(configureOptions);

        // "MediaLibrary" also names the options, the HTTP client, and the "MediaLibrary-route" and
        // "MediaLibrary-cluster" ids.
        return proxyBuilder.AddServiceProxy(ProxyName, (o, sp) =>
        {
            // This is set before the caller's delegate so it can still be overridden there. A
            // non-empty value skips the lowercase name default.
            o.BaseRoute = BaseRoute;

            configureOptions(o, sp);
        });
    }
}
