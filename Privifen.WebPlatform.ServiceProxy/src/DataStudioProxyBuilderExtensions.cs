using System;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace Privifen.WebPlatform.ServiceProxy;

/// <summary>
/// Extensions for <see cref="ServiceProxyBuilder"/>.
/// </summary>
public static class DataStudioProxyBuilderExtensions
{
    /// <summary>
    /// The default proxy name for DataStudio.
    /// </summary>
    public const string ProxyName = "DataStudio";

    /// <summary>
    /// The default <see cref="ServiceProxyOptions.BaseRoute"/> value for DataStudio.
    /// </summary>
    public static readonly PathString BaseRoute = "/datastudio";

    /// <summary>
    /// Adds a proxy for the DataStudio service.
    /// </summary>
    /// <exception cref="ArgumentNullException"></exception>
    public static ServiceProxyBuilder AddDataStudio(this ServiceProxyBuilder proxyBuilder, Action<ServiceProxyOptions, IServiceProvider> configureOptions)
    {
        ArgumentNullException.ThrowIfNull(proxyBuilder);
        ArgumentNullException.ThrowIfNull(configureOptions);

        // "DataStudio" also names the options, the HTTP client, and the "DataStudio-route" and
        // "DataStudio-cluster" ids, so renaming it changes them all.
        return proxyBuilder.AddServiceProxy(ProxyName, (o, sp) =>
        {
            // This is set before the caller's delegate so it can be overridden there. A non-empty
            // value skips the name-based default.
            o.BaseRoute = BaseRoute;

            configureOptions(o, sp);
        });
    }
}
