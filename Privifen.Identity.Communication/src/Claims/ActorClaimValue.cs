namespace Privifen.Identity.Communication.Claims;

/// <summary>
///     Represents a parsed actor claim value.
/// </summary>
public class ActorClaimValue
{
    /// <summary>
    ///     Client id value used by this actor.
    /// </summary>
    public string ClientId { get; set; } = null!;

    /// <summary>
    ///     Client subject identifier value used by this actor.
    /// </summary>
    public string ClientSubject { get; set; } = null!;

    /// <summary>
    ///     The <see cref="ActorClaimValueUsage" /> value specified within the actor claim value.
    /// </summary>
    public ActorClaimValueUsage Usage { get; set; }
}
