namespace Privifen.Identity.Communication.Authentication;

/// <summary>
/// The zero value is None, not Default, so an unset field holds None.
/// </summary>
public enum IdentityCommunicationAuthType
{
    None,

    Default,

    App
}
