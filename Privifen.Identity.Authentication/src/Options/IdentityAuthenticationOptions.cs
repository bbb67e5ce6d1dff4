#nullable enable

using System;

using Microsoft.AspNetCore.Authentication.JwtBearer;

namespace Privifen.Identity.Authentication.Options;

/// <summary>
/// Provides global configuration options for authentication
/// </summary>
public class IdentityAuthenticationOptions
{
    /// <summary>
    /// This is static and internal, so binding the configuration section never changes it. Every
    /// instance sees the same 8 hours (28,800 seconds).
    /// </summary>
    internal static readonly TimeSpan SessionLifetime = TimeSpan.FromHours(8);

    /// <summary>
    /// The configuration section name used to retrieve values.
    /// </summary>
    public const string ConfigurationSectionName = "Identity:Authentication";

    /// <summary>
    /// The Application's Client Id or Logical Name as registered with Privifen Identity.
    /// </summary>
    /// <remarks>
    /// Corresponds to the <c>app_id</c> claim.
    /// </remarks>
    public string? AppId { get; set; }

    /// <summary>
    /// Optional.
    /// The Application's Client Secret.
    /// </summary>
    /// <remarks>
    /// Corresponds to the <c>app_secret</c> claim.
    /// </remarks>
    public string? AppSecret { get; set; }

    /// <summary>
    /// The Authority that can be reached to obtain the server metadata.
    /// </summary>
    /// <remarks>
    /// Required for multi-tenant environments.
    /// </remarks>
    public string? Authority { get; set; }
}
