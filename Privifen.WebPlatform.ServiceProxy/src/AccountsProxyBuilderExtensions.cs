using System;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace Privifen.WebPlatform.ServiceProxy;

/// <summary>
/// Extensions for <see cref="ServiceProxyBuilder"/>.
/// </summary>
public static class AccountsProxyBuilderExtensions
{
    /// <summary>
    /// The default proxy name for Accounts.
    /// </summary>
    public const string ProxyName = "Accounts";

    /// <summary>
    /// The default <see cref="ServiceProxyOptions.BaseRoute"/> value for Accounts.
    /// </summary>
    public static readonly PathString BaseRoute = "/accounts";

    /// <summary>
    /// Adds a proxy for the Accounts service.
    /// </summary>
    /// <exception cref="ArgumentNullException"></exception>
    public static ServiceProxyBuilder AddAccounts(this ServiceProxyBuilder proxyBuilder, Action<ServiceProxyOptions, IServiceProvider> configureOptions)
    {
        ArgumentNullException.ThrowIfNull(proxyBuilder);
        ArgumentNullException.ThrowIfNull(configureOptions);

        // ProxyName also names the options, the HTTP client, and the "Accounts-route" and
        // "Accounts-cluster" ids, so renaming it changes all of them.
        return proxyBuilder.AddServiceProxy(ProxyName, (o, sp) =>
        {
            // This is set before the caller's delegate so the caller can still override it.
            // Because it is non-empty, the name-based default never applies.
            o.BaseRoute = BaseRoute;

            configureOptions(o, sp);
        });
    }
}
