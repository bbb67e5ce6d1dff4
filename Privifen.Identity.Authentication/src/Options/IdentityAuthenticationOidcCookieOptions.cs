#nullable enable

namespace Privifen.Identity.Authentication.Options;

/// <summary>
/// Provides configuration options for v1 OIDC Interactive Cookie tokens.
/// </summary>
public class IdentityAuthenticationOidcCookieOptions
{
    /// <summary>
    /// The configuration section name used to retrieve values.
    /// </summary>
    public const string ConfigurationSectionName = "Identity:Authentication:OidcCookie";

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
    /// Configuration options for OpenIdConnect.
    /// </summary>
    public IdentityAuthenticationOidcOptions Oidc { get; set; } = new();

    /// <summary>
    /// Configuration options for cookies.
    /// </summary>
    public IdentityAuthenticationCookieOptions Cookie { get; set; } = new();
}
