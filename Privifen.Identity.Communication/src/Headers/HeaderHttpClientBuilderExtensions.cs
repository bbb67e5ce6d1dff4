using Privifen.Identity.Communication.Headers.UserAgent;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace Privifen.Identity.Communication.Headers;

/// <summary>
/// Provides extensions to <see cref="IHttpClientBuilder"/>.
/// </summary>
public static class HeaderHttpClientBuilderExtensions
{
    /// <summary>
    /// Adds the default, forwarded and User-Agent headers from the client's
    /// <see cref="IdentityCommunicationHeaderOptions"/> to each request.
    /// </summary>
    public static IHttpClientBuilder AddObdeniaHeaderManagement(
        this IHttpClientBuilder builder,
        Action<IdentityCommunicationHeaderOptions, IServiceProvider> configureOptions)
    {
        ArgumentNullException.ThrowIfNull(builder);
        ArgumentNullException.ThrowIfNull(configureOptions);

        builder.Services
            .AddOptions<IdentityCommunicationHeaderOptions>(builder.Name)
            .Configure(configureOptions);

        // The handlers are created on each pipeline build and read the named options at that
        // point. HeaderDelegatingHandler is added first, so it handles the request before the
        // User-Agent handler.
        builder.ConfigureAdditionalHttpMessageHandlers((handlers, sp) =>
        {
            IdentityCommunicationHeaderOptions options = sp.GetRequiredService<IOptionsMonitor<IdentityCommunicationHeaderOptions>>().Get(builder.Name);
            // The accessor is optional. Without it, or outside a request, nothing is forwarded,
            // but the default headers still apply.
            handlers.Add(new HeaderDelegatingHandler(options, sp.GetService<IHttpContextAccessor>()));
            handlers.Add(new ProductInfoHeaderDelegatingHandler(options.UserAgent));
        });

        return builder;
    }

    private sealed class HeaderDelegatingHandler(IdentityCommunicationHeaderOptions options, IHttpContextAccessor? httpContextAccessor) : DelegatingHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            foreach ((string name, string value) in options.DefaultRequestHeaders)
            {
                if (!request.Headers.Contains(name))
                {
                    request.Headers.TryAddWithoutValidation(name, value);
                }
            }

            IHeaderDictionary? incomingHeaders = httpContextAccessor?.HttpContext?.Request.Headers;
            foreach (string name in options.HeaderNamesToForward)
            {
                // Defaults were added first, so a default header wins over a forwarded one with
                // the same name. A forwarded header keeps all of its values.
                if (incomingHeaders is not null && incomingHeaders.TryGetValue(name, out var values) && !request.Headers.Contains(name))
                {
                    request.Headers.TryAddWithoutValidation(name, (IEnumerable<string?>)values);
                }
            }

            return base.SendAsync(request, cancellationToken);
        }
    }
}
