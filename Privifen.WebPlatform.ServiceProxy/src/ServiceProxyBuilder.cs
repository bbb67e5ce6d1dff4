using System;
using Privifen.Identity.Communication.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace Privifen.WebPlatform.ServiceProxy;

/// <summary>
/// Provider to add proxies for a specified service.
/// </summary>
public sealed class ServiceProxyBuilder
{
    /// <summary>
    /// Gets the underlying <see cref="IReverseProxyBuilder"/>.
    /// </summary>
    public IReverseProxyBuilder ProxyBuilder { get; }

    /// <summary>
    /// Gets the underlying <see cref="IServiceCollection"/>.
    /// </summary>
    public IServiceCollection Services => ProxyBuilder.Services;

    /// <summary>
    /// Initializes a new instance of the <see cref="ServiceProxyBuilder"/> class.
    /// </summary>
    public ServiceProxyBuilder(IReverseProxyBuilder proxyBuilder)
    {
        ProxyBuilder = proxyBuilder;
    }

    /// <summary>
    /// Adds a service proxy for a specified service.
    /// </summary>
    /// <remarks>If not set, <see cref="ServiceProxyOptions.BaseRoute" /> will be defaulted to "/{proxyName}" in lower case.</remarks>
    /// <exception cref="ArgumentNullException"></exception>
    /// <exception cref="ArgumentException"></exception>
    public ServiceProxyBuilder AddServiceProxy(string proxyName, Action<ServiceProxyOptions, IServiceProvider> configureOptions)
    {
        if (string.IsNullOrWhiteSpace(proxyName))
        {
            throw new ArgumentException("Cannot be null or whitespace.", nameof(proxyName));
        }

        ArgumentNullException.ThrowIfNull(configureOptions);

        // Each call adds one more ServiceProxyName. The config provider receives all of them and
        // builds exactly one route and one cluster per entry.
        Services.AddSingleton(new ServiceProxyName(proxyName));

        Services
            .AddOptions<ServiceProxyOptions>(name: proxyName)
            .Configure(configureOptions)
            .ValidateDataAnnotations()
            .PostConfigure(o =>
            {
                // PostConfigure runs after every Configure delegate, so this default applies only
                // when the caller left BaseRoute empty. For example, the name "Permissions" gives
                // "/permissions".
                if (o.BaseRoute == PathString.Empty)
                {
                    o.BaseRoute = $"/{proxyName.ToLower()}";
                }
            })
        ;

        // This client name must equal TokenExchangeRequestTransform.ClientNamePrefix plus the
        // proxy name. The transform reads the client options and runs the token exchange under
        // that name.
        Services
            .AddObdeniaCommunication()
            .AddObdeniaHttpClient($"Obdenia::WebPlat::ServiceProxy::{proxyName}", (o, _) =>
            {
                o.AuthType = IdentityCommunicationAuthType.UserToken;
            })
        ;

        return this;
    }
}
