using Microsoft.Extensions.DependencyInjection;

namespace Privifen.Identity.Communication.Authentication;

/// <summary>
/// Internal implementation of <see cref="IIdentityCommunicationBuilder"/>; each overload adds the
/// client to <see cref="Services"/>.
/// </summary>
internal class IdentityCommunicationBuilder(IServiceCollection services) : IIdentityCommunicationBuilder
{
    /// <summary>
    /// Null services throws at construction rather than when the first client is added.
    /// </summary>
    public IServiceCollection Services { get; } = services ?? throw new ArgumentNullException(nameof(services));

    /// <summary>
    /// Each method only forwards to the matching extension on Services, so a client added through
    /// the builder is registered exactly as one added to the collection directly.
    /// </summary>
    public IHttpClientBuilder AddObdeniaHttpClient(string name, Action<IdentityCommunicationHttpClientOptions, IServiceProvider> configureOptions)
        => Services.AddObdeniaCommunicationHttpClient(name, configureOptions);

    /// <summary>
    /// Overloads without a name use T's full name, as the extensions do.
    /// </summary>
    public IHttpClientBuilder AddObdeniaHttpClient<T>(Action<IdentityCommunicationHttpClientOptions, IServiceProvider> configureOptions)
        where T : class
        => Services.AddObdeniaCommunicationHttpClient<T>(configureOptions);

    public IHttpClientBuilder AddObdeniaHttpClient<T, TImpl>(Action<IdentityCommunicationHttpClientOptions, IServiceProvider> configureOptions)
        where T : class
        where TImpl : class, T
        => Services.AddObdeniaCommunicationHttpClient<T, TImpl>(configureOptions);

    public IHttpClientBuilder AddObdeniaHttpClient<T>(string name, Action<IdentityCommunicationHttpClientOptions, IServiceProvider> configureOptions)
        where T : class
        => Services.AddObdeniaCommunicationHttpClient<T>(name, configureOptions);

    public IHttpClientBuilder AddObdeniaHttpClient<T, TImpl>(string name, Action<IdentityCommunicationHttpClientOptions, IServiceProvider> configureOptions)
        where T : class
        where TImpl : class, T
        => Services.AddObdeniaCommunicationHttpClient<T, TImpl>(name, configureOptions);
}
