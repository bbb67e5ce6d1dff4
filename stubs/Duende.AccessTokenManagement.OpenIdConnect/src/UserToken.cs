// Stands in for the Duende.AccessTokenManagement.OpenIdConnect package (not served here):
// the user's token as read from, and written to, the signed-in user's session.
namespace Duende.AccessTokenManagement.OpenIdConnect;

/// <summary>
/// A user's access token with its refresh token. Access token, type, expiry and error come from
/// <see cref="ClientCredentialsToken"/>.
/// </summary>
public class UserToken : ClientCredentialsToken
{
    public string? RefreshToken { get; set; }
}

/// <summary>
/// Parameters for a user token request.
/// </summary>
public class UserTokenRequestParameters
{
    /// <summary>
    /// The resource sent with a refresh; none is sent while null.
    /// </summary>
    public string? Resource { get; set; }
}

/// <summary>
/// Options for user token management.
/// </summary>
public class UserTokenManagementOptions
{
    /// <summary>
    /// The OpenID Connect scheme whose options give the token and revocation endpoints and the
    /// client credentials.
    /// </summary>
    public string? ChallengeScheme { get; set; }
}
