namespace Privifen.Identity.Communication.Headers;

public static class HeaderConstants
{
    /// <summary>
    /// HTTP header names are case-insensitive, so the casing of this value does not affect
    /// matching.
    /// </summary>
    public const string FusionOrgContext = "X-Fusion-Org";

    /// <summary>
    /// This is <strong>not</strong> actually the system organization's id, this is
    /// a junk organization that exists for the purpose of admins having
    /// an organization to select and retrieve a token for.
    /// </summary>
    internal const string SystemOrgId = "e1dea51f-836c-4654-96eb-ee22c7c95837";
}
