using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Yarp.ReverseProxy.Configuration;
using Yarp.ReverseProxy.Forwarder;
using Yarp.ReverseProxy.Transforms;

namespace Privifen.WebPlatform.ServiceProxy;

/// <summary>
/// Extensions for <see cref="IReverseProxyBuilder"/>
/// </summary>
public static class ReverseProxyBuilderExtensions
{
    /// <summary>
    /// Adds core service proxy building services.
    /// </summary>
    public static ServiceProxyBuilder AddServiceProxyCore(this IReverseProxyBuilder proxyBuilder)
    {
        // Transforms and the forwarder client factory are registered here, and the config provider
        // is registered after them.
        proxyBuilder
            .AddServiceProxyTransforms()
            .UseServiceProxyForwarderHttpClientFactory()
        ;


        // TryAdd keeps any IProxyConfigProvider the host registered earlier. In that case the
        // proxies added through ServiceProxyBuilder are never turned into routes.
        proxyBuilder.Services.TryAddSingleton<IProxyConfigProvider, ServiceProxyConfigProvider>();

        return new ServiceProxyBuilder(proxyBuilder);
    }

    /// <summary>
    /// Adds transforms for <see cref="ServiceProxyTransformFactory"/>
    /// </summary>
    public static IReverseProxyBuilder AddServiceProxyTransforms(this IReverseProxyBuilder proxyBuilder)
    {
        proxyBuilder.AddTransformFactory<ServiceProxyTransformFactory>();

        return proxyBuilder;
    }

    /// <summary>
    /// Uses <see cref="ServiceProxyForwarderHttpClientFactory"/> as the http client factory.
    /// </summary>
    public static IReverseProxyBuilder UseServiceProxyForwarderHttpClientFactory(this IReverseProxyBuilder proxyBuilder)
    {
        // Plain AddSingleton appends a registration, and a single resolve takes the last one, so
        // this replaces a forwarder client factory registered before this call.
        proxyBuilder.Services.AddSingleton<IForwarderHttpClientFactory, ServiceProxyForwarderHttpClientFactory>();

        return proxyBuilder;
    }
}
