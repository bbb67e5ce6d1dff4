/*
 * Gives YARP its config by rebuilding it from every registered ServiceProxyName singleton and the
 * named options monitor each time GetConfig is called.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Options;
using Yarp.ReverseProxy.Configuration;

namespace Privifen.WebPlatform.ServiceProxy;

/// <inheritdoc cref="IProxyConfigProvider" />
internal sealed class ServiceProxyConfigProvider : IProxyConfigProvider
{
    /// <summary>
    /// Both dependencies are exposed as properties only so that ServiceProxyConfig.BuildFromOptions
    /// can read them.
    /// </summary>
    public ServiceProxyConfigProvider(IEnumerable<ServiceProxyName> names, IOptionsMonitor<ServiceProxyOptions> optionsMonitor)
    {
        Names = names;
        OptionsMonitor = optionsMonitor;
    }

    public IEnumerable<ServiceProxyName> Names { get; }
    public IOptionsMonitor<ServiceProxyOptions> OptionsMonitor { get; }

    /// <inheritdoc/>
    public IProxyConfig GetConfig() => ServiceProxyConfig.BuildFromOptions(this);
}
