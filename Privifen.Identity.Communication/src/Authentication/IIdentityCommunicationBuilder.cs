/*
 * Declares how HTTP clients are registered. Every AddObdeniaHttpClient overload returns an
 * IHttpClientBuilder for further chaining, and the overloads differ in whether a name is given and
 * whether a client type T, optionally with implementation TImpl, is registered. Options are set
 * through a callback that also receives the IServiceProvider, so settings can come from other
 * registered services.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Privifen.Identity.Communication.Authentication;

public interface IIdentityCommunicationBuilder
{
    IServiceCollection Services { get; }

    IHttpClientBuilder AddObdeniaHttpClient(
        string name,
        Action<IdentityCommunicationHttpClientOptions, IServiceProvider> configureOptions);

    IHttpClientBuilder AddObdeniaHttpClient<T>(
        Action<IdentityCommunicationHttpClientOptions, IServiceProvider> configureOptions)
        where T : class;

    IHttpClientBuilder AddObdeniaHttpClient<T, TImpl>(
        Action<IdentityCommunicationHttpClientOptions, IServiceProvider> configureOptions)
        where T : class
        where TImpl : class, T;

    IHttpClientBuilder AddObdeniaHttpClient<T>(
        string name,
        Action<IdentityCommunicationHttpClientOptions, IServiceProvider> configureOptions)
        where T : class;

    IHttpClientBuilder AddObdeniaHttpClient<T, TImpl>(
        string name,
        Action<IdentityCommunicationHttpClientOptions, IServiceProvider> configureOptions)
        where T : class
        where TImpl : class, T;
}
