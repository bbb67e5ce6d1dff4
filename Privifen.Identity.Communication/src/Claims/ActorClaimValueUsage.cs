namespace Privifen.Identity.Communication.Claims;

public enum ActorClaimValueUsage
{
    /// <summary>
    /// Informational is the default, which will not affect authentication decisions.
    /// </summary>
    Informational = 0,

    /// <summary>
    /// Has value 1. default(ActorClaimValueUsage) is Informational.
    /// </summary>
    Authorization
}
