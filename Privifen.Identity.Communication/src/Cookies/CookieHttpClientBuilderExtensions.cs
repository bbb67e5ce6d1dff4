/*
 * Registers cookie options named after the HTTP client, then applies them when the handler chain
 * is built. `DisallowAll` disables cookies on the primary handler. `Filter` pins one
 * `CookieContainer` into the options and the handler, then appends a
 * `CookieFilterDelegatingHandler` that expires disallowed cookies after each response. Any primary
 * handler other than `SocketsHttpHandler` or `HttpClientHandler` causes an exception.
 */
using System.Net;
using System.Net.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Http;
using Microsoft.Extensions.Options;

namespace Privifen.Identity.Communication.Cookies;

/// <summary>
/// Provides extensions to <see cref="IHttpClientBuilder"/>.
/// </summary>
public static class CookieHttpClientBuilderExtensions
{
    /// <summary>
    /// Configures the primary <see cref="HttpMessageHandler"/> of the <see cref="HttpClient"/> to filter out cookies.
    /// </summary>
    /// <param name="builder">The <see cref="IHttpClientBuilder"/>.</param>
    /// <param name="configureOptions">The callback used to configure the options.</param>
    /// <returns>The <see cref="IHttpClientBuilder"/>.</returns>
    public static IHttpClientBuilder AddCookieFiltering(
        this IHttpClientBuilder builder,
        Action<IdentityCommunicationCookieOptions, IServiceProvider>? configureOptions = default)
    {
        ArgumentNullException.ThrowIfNull(builder);

        // Options are named by `builder.Name`, so each client keeps separate settings. A null
        // callback leaves every option at its default.
        builder.Services
            .AddOptions<IdentityCommunicationCookieOptions>(builder.Name)
            .Configure<IServiceProvider>((o, sp) => configureOptions?.Invoke(o, sp));

        // The handler-builder hook is used because it exposes both the primary handler and
        // `AdditionalHandlers`, which the filter has to be added to.
        builder.ConfigureHttpMessageHandlerBuilder(messageHandlerBuilder =>
        {
            IOptionsMonitor<IdentityCommunicationCookieOptions> optionsMonitor =
                messageHandlerBuilder.Services.GetRequiredService<IOptionsMonitor<IdentityCommunicationCookieOptions>>();

            // The monitor caches the named instance. A container written back below is therefore
            // found again on later handler rebuilds, which keeps the same cookie store.
            IdentityCommunicationCookieOptions options = optionsMonitor.Get(builder.Name);

            switch (messageHandlerBuilder.PrimaryHandler)
            {
                case SocketsHttpHandler socketsHttpHandler:
                    ConfigureSocketsHttpHandler(socketsHttpHandler, options, messageHandlerBuilder);
                    break;

                case HttpClientHandler httpClientHandler:
                    ConfigureHttpClientHandler(httpClientHandler, options, messageHandlerBuilder);
                    break;

                default:
                    // A custom primary handler type fails when the handler chain is built, not at
                    // registration time.
                    throw new InvalidOperationException(
                        $"The primary {nameof(HttpMessageHandler)} is not a {nameof(SocketsHttpHandler)} or {nameof(HttpClientHandler)}.");
            }
        });

        return builder;
    }

    /// <summary>
    /// Applies <see cref="IdentityCommunicationCookieOptions"/> settings to a <see cref="SocketsHttpHandler"/>.
    /// </summary>
    private static void ConfigureSocketsHttpHandler(SocketsHttpHandler socketsHttpHandler, IdentityCommunicationCookieOptions options, HttpMessageHandlerBuilder messageHandlerBuilder)
    {
        // DisallowAll turns cookie storage off altogether. Other behaviors keep it on,
        // but only Filter adds the filtering handler.
        socketsHttpHandler.UseCookies = options.FilteringBehavior != CookieFilteringBehavior.DisallowAll;
        if (socketsHttpHandler.UseCookies && options.FilteringBehavior is CookieFilteringBehavior.Filter)
        {
            // Precedence is the container from the options, then the handler's own, then a new
            // one.
            CookieContainer cookieContainer = options.CookieContainer ?? socketsHttpHandler.CookieContainer ?? new CookieContainer();

            // Writing the container back to both the options and the handler makes the handler and
            // the filter share one store. Without that, the filter would expire cookies in a
            // container the handler never reads.
            options.CookieContainer = cookieContainer;
            socketsHttpHandler.CookieContainer = cookieContainer;

            // The filter runs after the primary handler has stored Set-Cookie values. For example,
            // an "ARRAffinity" cookie received in a response is marked expired before the next
            // request.
            messageHandlerBuilder.AdditionalHandlers.Add(
                new CookieFilterDelegatingHandler(options.CookieContainer, options.DisallowedCookieNames));
        }
    }

    /// <summary>
    /// Applies <see cref="IdentityCommunicationCookieOptions"/> settings to a <see cref="HttpClientHandler"/>.
    /// </summary>
    private static void ConfigureHttpClientHandler(HttpClientHandler httpClientHandler, IdentityCommunicationCookieOptions options, HttpMessageHandlerBuilder messageHandlerBuilder)
    {
        // Mirrors the `SocketsHttpHandler` logic: `DisallowAll` disables cookies, and other
        // behaviors leave them on.
        httpClientHandler.UseCookies = options.FilteringBehavior != CookieFilteringBehavior.DisallowAll;
        if (httpClientHandler.UseCookies && options.FilteringBehavior is CookieFilteringBehavior.Filter)
        {
            // The container precedence is the same as for `SocketsHttpHandler`: options, then
            // handler, then new.
            CookieContainer cookieContainer = options.CookieContainer ?? httpClientHandler.CookieContainer ?? new CookieContainer();

            options.CookieContainer = cookieContainer;
            httpClientHandler.CookieContainer = cookieContainer;

            // Only `Filter` adds the delegating handler; other enabled behaviors keep every
            // cookie.
            messageHandlerBuilder.AdditionalHandlers.Add(
                new CookieFilterDelegatingHandler(options.CookieContainer, options.DisallowedCookieNames));
        }
    }
}
