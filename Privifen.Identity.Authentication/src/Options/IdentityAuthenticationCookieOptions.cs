#nullable enable

using System;

using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;

namespace Privifen.Identity.Authentication.Options;

/// <summary>
/// Configuration options for cookies.
/// </summary>
public class IdentityAuthenticationCookieOptions
{
    /// <summary>
    /// The schema name used for Cookies.
    /// </summary>
    public const string DefaultScheme = CookieAuthenticationDefaults.AuthenticationScheme;

    /// <summary>
    /// <para>Optional.
    /// The name of the cookie used to track the current session.</para>
    /// <para>Default depends on <see cref="Cookie"/> configuration.</para>
    /// </summary>
    public string? SessionCookieName { get; set; }

    /// <summary>
    /// <para>Optional.
    /// The path of the cookie used to track the current session.</para>
    /// <para>Default depends on <see cref="Cookie"/> configuration.</para>
    /// </summary>
    public string? SessionCookiePath { get; set; }

    /// <summary>
    /// <para>Retrieves a distributed cache implementation using the <see cref="IServiceProvider">service provider</see>.</para>
    /// <para>If the result is null, then the cookie options are configured to use a <see cref="MemoryCache"/> instead.</para>
    /// </summary>
    public Func<IServiceProvider, IDistributedCache?> DistributedTicketCacheRetriever { get; set; } = sp =>
    {
        // GetService returns null rather than throwing when no IDistributedCache is registered.
        var distributedCache = sp.GetService<IDistributedCache>();
        // A registered MemoryDistributedCache is handled like no registration and yields null. It
        // lives in process memory and is not shared between instances.
        return distributedCache is not (null or MemoryDistributedCache)
            ? distributedCache
            : null;
    };
}
