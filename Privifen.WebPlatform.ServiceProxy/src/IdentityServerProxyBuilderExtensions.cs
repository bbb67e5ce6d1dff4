using System;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace Privifen.WebPlatform.ServiceProxy;

/// <summary>
/// Extensions for <see cref="ServiceProxyBuilder"/>.
/// </summary>
public static class IdentityServerProxyBuilderExtensions
{
    /// <summary>
    /// The default proxy name for IdentityServer.
    /// </summary>
    public const string ProxyName = "IdentityServer";

    /// <summary>
    /// The default <see cref="ServiceProxyOptions.BaseRoute"/> value for IdentityServer.
    /// </summary>
    public static readonly PathString BaseRoute = "/identityserver";

    /// <summary>
    /// Adds a proxy for the IdentityServer service.
    /// </summary>
    /// <exception cref="ArgumentNullException"></exception>
    public static ServiceProxyBuilder AddIdentityServer(this ServiceProxyBuilder proxyBuilder, Action<ServiceProxyOptions, IServiceProvider> configureOptions)
    {
        ArgumentNullException.ThrowIfNull(proxyBuilder);
        ArgumentNullException.ThrowIfNull(configureOptions);

        // "IdentityServer" also names the options, the HTTP client, and the route and cluster ids,
        // so renaming it changes all of them.
        return proxyBuilder.AddServiceProxy(ProxyName, (o, sp) =>
        {
            // This is set before the caller's delegate so the caller may override it. Because it
            // is non-empty, the name-based default never applies.
            o.BaseRoute = BaseRoute;

            configureOptions(o, sp);
        });
    }
}
