using System;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace Privifen.WebPlatform.ServiceProxy;

/// <summary>
/// Extensions for <see cref="ServiceProxyBuilder"/>.
/// </summary>
public static class PermissionsProxyBuilderExtensions
{
    /// <summary>
    /// The default proxy name for Permissions.
    /// </summary>
    public const string ProxyName = "Permissions";

    /// <summary>
    /// The default <see cref="ServiceProxyOptions.BaseRoute"/> value for Permissions.
    /// </summary>
    public static readonly PathString BaseRoute = "/permissions";

    /// <summary>
    /// Adds a proxy for the Permissions service.
    /// </summary>
    /// <exception cref="ArgumentNullException"></exception>
    public static ServiceProxyBuilder AddPermissions(this ServiceProxyBuilder proxyBuilder, Action<ServiceProxyOptions, IServiceProvider> configureOptions)
    {
        ArgumentNullException.ThrowIfNull(proxyBuilder);
        ArgumentNullException.ThrowIfNull(configureOptions);

        // "Permissions" also names the options, the HTTP client, and the route and cluster ids, so
        // renaming it changes all of them.
        return proxyBuilder.AddServiceProxy(ProxyName, (o, sp) =>
        {
            // This is set before the caller's delegate, which may override it. Because it is
            // non-empty, PostConfigure never substitutes the name-based default.
            o.BaseRoute = BaseRoute;

            configureOptions(o, sp);
        });
    }
}
