using System.Net;
using System.Net.Http;
using Microsoft.Extensions.Options;

namespace Privifen.Identity.Communication.Cookies;

/// <summary>
/// Adds the ability to filter cookies to a client's http pipeline.
/// </summary>
public class CookieFilterDelegatingHandler : DelegatingHandler
{
    /// <summary>
    ///     A list of cookies that are not allowed to be returned in
    ///     Set-Cookie responses.
    /// </summary>
    private readonly IReadOnlyCollection<string> disallowedCookieNames;

    private readonly CookieContainer cookieContainer;

    /// <summary>
    /// Create a new instance of <see cref="CookieFilterDelegatingHandler"/>
    /// </summary>
    /// <param name="cookieContainer">The cookie container that server cookies are stored in</param>
    /// <param name="disallowedCookieNames">The names of cookies that will be filtered out</param>
    public CookieFilterDelegatingHandler(CookieContainer cookieContainer, IReadOnlyCollection<string> disallowedCookieNames)
    {
        this.cookieContainer = cookieContainer ?? throw new ArgumentNullException(nameof(cookieContainer));
        this.disallowedCookieNames = disallowedCookieNames ?? throw new ArgumentNullException(nameof(disallowedCookieNames));
    }

    /// <inheritdoc />
    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        // The filter runs after the inner handlers, so cookies the primary handler stored from
        // this response's Set-Cookie headers are already in the container.
        HttpResponseMessage result = await base.SendAsync(request, cancellationToken)
            .ConfigureAwait(false);

        // Only cookies that match the request URI are examined. The response itself, including its
        // Set-Cookie headers, is returned unchanged.
        foreach (Cookie? cookie in this.cookieContainer.GetCookies(request.RequestUri!))
        {
            // Name matching follows the comparer of the supplied collection; the default set in
            // the options is case-sensitive.
            if (cookie is not null && this.disallowedCookieNames.Contains(cookie.Name))
            {
                cookie.Expired = true;
            }
        }

        return result;
    }
}
