#nullable enable

using System;

using Microsoft.AspNetCore.Authentication.JwtBearer;

namespace Privifen.Identity.Authentication.Options;

/// <summary>
/// Provides configuration options for v1 JWT tokens.
/// </summary>
public class IdentityAuthenticationJwtBearerOptions
{
    /// <summary>
    /// The default scheme used to identify v1 JWT Bearer requests.
    /// </summary>
    public const string DefaultScheme = JwtBearerDefaults.AuthenticationScheme;

    /// <summary>
    /// The configuration section name used to retrieve values.
    /// </summary>
    public const string ConfigurationSectionName = "Identity:Authentication:JwtBearer";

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

    /// <summary>
    /// Optional.
    /// The type used to create an instance of <see cref="JwtBearerEvents"/>.
    /// </summary>
    /// <remarks>
    /// Must inherit from <see cref="JwtBearerEvents"/>.
    /// </remarks>
    public Type? EventsType { get; set; }
}
