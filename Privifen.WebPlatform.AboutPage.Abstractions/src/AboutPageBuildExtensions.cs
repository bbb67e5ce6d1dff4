/*
 * Registers version resolver types with an about-page builder by adding them to its service
 * collection.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Privifen.WebPlatform.AboutPage.Abstractions;

public static class AboutPageBuildExtensions
{
    public static IAboutPageBuilder AddVersionResolver<TResolver>(this IAboutPageBuilder builder)
        where TResolver : class, IVersionResolver
    {
        // Each call adds another registration, so earlier resolvers are kept rather than replaced.
        builder.ServiceCollection.AddTransient<IVersionResolver, TResolver>();
        return builder;
    }
}
