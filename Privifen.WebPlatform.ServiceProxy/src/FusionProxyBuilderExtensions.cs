using System;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace Privifen.WebPlatform.ServiceProxy;

/// <summary>
/// Extensions for <see cref="ServiceProxyBuilder"/>.
/// </summary>
public static class FusionProxyBuilderExtensions
{
    /// <summary>
    /// The default proxy name for FusionPubPrivate.
    /// </summary>
    public const string PubPrivateProxyName = "FusionPubPrivate";

    /// <summary>
    /// The default proxy name for FusionPubPublic.
    /// </summary>
    public const string PubPublicProxyName = "FusionPubPublic";

    /// <summary>
    /// The default <see cref="ServiceProxyOptions.BaseRoute"/> value for Fusion PubPrivate.
    /// </summary>
    public static readonly PathString PubPrivateBaseRoute = "/fusion/pub/private";

    /// <summary>
    /// The default <see cref="ServiceProxyOptions.BaseRoute"/> value for Fusion PubPublic.
    /// </summary>
    public static readonly PathString PubPublicBaseRoute = "/fusion/pub/public";

    /// <summary>
    /// Adds a proxy for the FusionPubPrivate service.
    /// </summary>
    /// <exception cref="ArgumentNullException"></exception>
    public static ServiceProxyBuilder AddFusionPubPrivate(this ServiceProxyBuilder proxyBuilder, Action<ServiceProxyOptions, IServiceProvider> configureOptions)
    {
        ArgumentNullException.ThrowIfNull(proxyBuilder);
        ArgumentNullException.ThrowIfNull(configureOptions);

        // The two Fusion proxies have distinct names, and therefore separate options, HTTP
        // clients, routes and clusters, with base routes that do not overlap.
        return proxyBuilder.AddServiceProxy(PubPrivateProxyName, (o, sp) =>
        {
            // This is needed because the name-based default would be "/fusionpubprivate" rather
            // than "/fusion/pub/private". The caller's delegate runs after it and may override it.
            o.BaseRoute = PubPrivateBaseRoute;

            configureOptions(o, sp);
        });
    }

    /// <summary>
    /// Adds a proxy for the FusionPubPublic service.
    /// </summary>
    /// <exception cref="ArgumentNullException"></exception>
    public static ServiceProxyBuilder AddFusionPubPublic(this ServiceProxyBuilder proxyBuilder, Action<ServiceProxyOptions, IServiceProvider> configureOptions)
    {
        ArgumentNullException.ThrowIfNull(proxyBuilder);
        ArgumentNullException.ThrowIfNull(configureOptions);

        return proxyBuilder.AddServiceProxy(PubPublicProxyName, (o, sp) =>
        {
            // This is needed because the name-based default would be "/fusionpubpublic" rather
            // than "/fusion/pub/public". The caller's delegate runs after it and may override it.
            o.BaseRoute = PubPublicBaseRoute;

            configureOptions(o, sp);
        });
    }
}
