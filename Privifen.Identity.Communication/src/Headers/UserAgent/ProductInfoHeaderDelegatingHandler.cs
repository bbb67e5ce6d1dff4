using System.Net.Http.Headers;

namespace Privifen.Identity.Communication.Headers.UserAgent;

/// <summary>
/// Adds a User-Agent product, and its comment, for each assembly info in the options to every
/// request.
/// </summary>
public class ProductInfoHeaderDelegatingHandler(IdentityCommunicationUserAgentOptions options) : DelegatingHandler
{
    private readonly IdentityCommunicationUserAgentOptions options = options ?? throw new ArgumentNullException(nameof(options));

    /// <inheritdoc />
    protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        foreach (UserAgentAssemblyInfo info in options.InformationalAssemblyInfos)
        {
            request.Headers.UserAgent.Add(new ProductInfoHeaderValue(info.ProductName, info.Version));
            if (!string.IsNullOrWhiteSpace(info.Comment))
            {
                request.Headers.UserAgent.Add(new ProductInfoHeaderValue($"({info.Comment})"));
            }
        }

        return base.SendAsync(request, cancellationToken);
    }
}
