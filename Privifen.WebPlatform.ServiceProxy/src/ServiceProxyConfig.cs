/*
 * Turns every registered proxy name and its named ServiceProxyOptions into YARP route and cluster
 * configs, one pair per name. ServiceProxyConfigProvider passes itself to BuildFromOptions, which
 * reads each name's options from the monitor, builds a single-destination cluster, and builds a
 * route that points at it through the shared "{name}-cluster" id. Each route carries the proxy
 * name as a custom transform value, which ServiceProxyTransformFactory later turns into a token
 * exchange step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Primitives;
using Microsoft.Net.Http.Headers;
using Yarp.ReverseProxy.Configuration;
using Yarp.ReverseProxy.Transforms;

namespace Privifen.WebPlatform.ServiceProxy;

/// <inheritdoc cref="IProxyConfig" />
internal sealed class ServiceProxyConfig : IProxyConfig
{
    private ServiceProxyConfig(IReadOnlyList<RouteConfig> routes, IReadOnlyList<ClusterConfig> clusters, IChangeToken changeToken)
    {
        Routes = routes;
        Clusters = clusters;
        ChangeToken = changeToken;
    }

    /// <inheritdoc/>
    public IReadOnlyList<RouteConfig> Routes { get; }

    /// <inheritdoc/>
    public IReadOnlyList<ClusterConfig> Clusters { get; }

    /// <inheritdoc/>
    public IChangeToken ChangeToken { get; }

    /// <summary>
    /// Builds the config from options present in the name collection.
    /// </summary>
    /// <exception cref="InvalidOperationException"></exception>
    public static ServiceProxyConfig BuildFromOptions(ServiceProxyConfigProvider provider)
    {
        var routes = new List<RouteConfig>();
        var clusters = new List<ClusterConfig>();

        // Names holds one entry per AddServiceProxy call, so registering the same name twice
        // yields two routes and two clusters with identical ids.
        foreach (var name in provider.Names)
        {
            // Get runs Configure, data-annotation validation and PostConfigure for this name, so
            // invalid options throw from here; the explicit throw only covers a null result.
            var options =
                provider.OptionsMonitor.Get(name.Name)
                ?? throw new InvalidOperationException($"No options configured for proxy '{name}'.")
            ;

            var cluster = BuildClusterConfig(name, options);

            var route = BuildRouteConfig(name, options);

            routes.Add(route);
            clusters.Add(cluster);
        }

        // NullChangeToken never fires, so YARP keeps this config and does not ask for a rebuild
        // when options change later.
        return new(routes, clusters, NullChangeToken.Singleton);
    }

    /// <summary>
    /// For the name "Accounts" this yields ClusterId "Accounts-cluster" with one destination, keyed
    /// "service", whose address is options.Destination.
    /// </summary>
    private static ClusterConfig BuildClusterConfig(ServiceProxyName serviceName, ServiceProxyOptions options)
    {
        return new ClusterConfig
        {
            ClusterId = $"{serviceName}-cluster",
            Destinations = new Dictionary<string, DestinationConfig>
            {
                {
                    "service", new DestinationConfig
                    {
                        Address = options.Destination
                    }
                }
            }
        };
    }

    /// <summary>
    /// With the name "Accounts" and BaseRoute "/accounts", this matches "/accounts/{**remainder}"
    /// as "Accounts-route". After the prefix is removed, "/accounts/users/5" is forwarded as
    /// "/users/5". A null RouteOrder leaves YARP's default order. The ServiceProxyName transform
    /// entry makes the route get token exchange.
    /// </summary>
    private static RouteConfig BuildRouteConfig(ServiceProxyName proxyName, ServiceProxyOptions options)
    {
        return new RouteConfig
        {
            ClusterId = $"{proxyName}-cluster",
            RouteId = $"{proxyName}-route",
            Match = new()
            {
                Path = $"{options.BaseRoute}/{{**remainder}}"
            },
            Transforms =
            [
                new Dictionary<string, string>
                {
                    { ServiceProxyTransformFactory.ServiceProxyNameTransformKey, proxyName.ToString() },
                },
            ],
            Order = options.RouteOrder
        }
            // Remove the _service_ prefix and use the actual path set in "Match.Path"
            .WithTransformPathRemovePrefix(options.BaseRoute)

            // remove response headers we don't need
            .WithTransformResponseHeaderRemove(HeaderNames.WWWAuthenticate, ResponseCondition.Always)

            // remove request headers we don't need
            .WithTransformRequestHeaderRemove(HeaderNames.Cookie);
    }
}
