namespace Privifen.Identity.Communication.Authentication;

/// <summary>
/// The zero value is None, not Default, so an unset field holds None.
/// </summary>
public enum IdentityCommunicationAuthType
{
    None,

    Default,

    App,

    /// <summary>The signed-in user's token, exchanged for the resource; the same value as Default.</summary>
    UserToken = Default,

    /// <summary>The app's own client credentials token; the same value as App.</summary>
    ClientCredentialsToken = App
}
