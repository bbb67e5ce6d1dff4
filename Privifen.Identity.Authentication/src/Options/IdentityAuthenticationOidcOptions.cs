namespace Privifen.Identity.Authentication.Options;

/// <summary>
/// Configuration options for OIDC on OpenIdConnect.
/// </summary>
public class IdentityAuthenticationOidcOptions
{
    /// <summary>
    /// The schema name used for OIDC.
    /// </summary>
    /// <remarks>
    /// Value is "OpenIdConnect".
    /// </remarks>
    public const string DefaultScheme = Microsoft.AspNetCore.Authentication.OpenIdConnect.OpenIdConnectDefaults.AuthenticationScheme;
}
