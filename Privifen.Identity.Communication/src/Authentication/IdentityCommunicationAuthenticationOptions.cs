using IdentityModel.Client;

namespace Privifen.Identity.Communication.Authentication;

/// <summary>
/// Configures authentication information in the typical fashion for OpenID Connect 1.0 / OAuth 2.0.
/// </summary>
public class IdentityCommunicationAuthenticationOptions
{
    /// <summary>
    /// Unique identifier for this app in the organization. Used as a part of client authentication along with <see cref="AppSecret"/>. Setting this allows the named or typed client
    /// to acquire an OAuth 2.0 or OpenID Connect 1.0 token, and manage it, through the Client Credentials grant. The <c>ClientCredentialsClient</c> instance associated with the
    /// related <see cref="HttpClient"/> configuration is configured with the <see cref="AppId"/>, <see cref="AppSecret"/>, and values inherited from the
    /// parent <see cref="IdentityCommunicationBuilderOptions"/> (i.e. Authority).
    /// </summary>
    public string? AppId { get; set; }

    /// <summary>
    /// Unique secret used as a part of client authentication for this app in the organization along with <see cref="AppId"/>. See <see cref="AppId"/> for more info.
    /// </summary>
    public string? AppSecret { get; set; }

    /// <summary>
    /// OpenID Connect 1.0 / OAuth 2.0 authority endpoint used to determine endpoints associated with things like communicating with the User-Info path, or what Token Endpoints
    /// should be used with what authentication combinations, and so on. If the value is not specified in the corresponding configuration file, or set from code, DO NOT set a default value.
    /// Typically this is configured in configuration files (appsettings.json), secrets, or key vaults, so it is not recommended to set this in code.
    /// When <see langword="null"/>, the value is expected to be set in config or dynamically resolved when <see cref="IdentityCommunicationBuilderOptions"/> is defined.
    /// </summary>
    public string? Authority { get; set; }
}
