using Privifen.Identity.Communication.Headers.UserAgent;

namespace Privifen.Identity.Communication.Headers;

/// <summary>
/// Headers a client adds to its requests.
/// </summary>
public class IdentityCommunicationHeaderOptions
{
    /// <summary>
    /// Headers added to every request that does not set them itself.
    /// </summary>
    public Dictionary<string, string> DefaultRequestHeaders { get; set; } = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Headers copied from the incoming request being served, when the outgoing request does not
    /// set them itself.
    /// </summary>
    public HashSet<string> HeaderNamesToForward { get; set; } = new(StringComparer.OrdinalIgnoreCase);

    public IdentityCommunicationUserAgentOptions UserAgent { get; set; } = new();
}
