/*
 * Exposes the service collection that builder extension methods register services into.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Privifen.WebPlatform.AboutPage.Abstractions;

public interface IAboutPageBuilder
{
    public IServiceCollection ServiceCollection { get; }
}
