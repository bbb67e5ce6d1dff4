using System.Net;

namespace Privifen.Identity.Communication.Cookies;

/// <summary>
/// Provides options for configuring an identity communication client.
/// </summary>
public class IdentityCommunicationCookieOptions
{
    /// <summary>
    /// The name of the ARR affinity cookie used by Azure App Services.
    /// </summary>
    public const string ARRAffinityCookieName = "ARRAffinity";

    /// <summary>
    ///     Rules applied to incoming cookies.
    /// </summary>
    public CookieFilteringBehavior FilteringBehavior { get; set; }

    /// <summary>
    ///     Gets or sets the <see cref="CookieContainer" /> instance used for server cookies that are sent to the server by the client in a
    ///     <see cref="System.Net.Http.HttpClient" />. If none is provided, the client will use the container specified by <see cref="System.Net.Http.SocketsHttpHandler.CookieContainer" /> or will create a new container if that is not set either.<br />
    /// </summary>
    public CookieContainer? CookieContainer { get; set; }

    /// <summary>
    /// A list of cookies that are not allowed to be returned in
    /// Set-Cookie responses.
    /// </summary>
    public HashSet<string> DisallowedCookieNames { get; set; } = new()
    {
        ARRAffinityCookieName,
    };
}
