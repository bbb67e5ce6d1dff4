using Privifen.WebPlatform.AboutPage;
using Privifen.WebPlatform.AboutPage.Abstractions;
using Microsoft.Extensions.DependencyInjection.Extensions;
using System;
using System.Linq;
using System.Reflection;

namespace Microsoft.Extensions.DependencyInjection
{
    /// <summary>
    /// Builder Pattern Extensions for About Page builder
    /// </summary>
    public static class AboutPageBuilderExtensions
    {
        /// <summary>
        /// Tries to add a default name and version resolver that resolves from the information on an Assembly
        /// </summary>
        /// <param name="assembly">Assembly to resolve its information from</param>
        /// <returns>Builder to enable fluid configuration</returns>
        /// <remarks>A Default name version resolver uses the AssemblyInformationalVersionAttribute,
        /// AssemblyTitleAttribute, or FullName property of an assembly to determine the component version and name</remarks>
        public static IAboutPageBuilder AddAssembly(this IAboutPageBuilder @this, Assembly assembly)
        {

            // Register factory if it doesn't exist
            @this.ServiceCollection.TryAddSingleton<AssemblyVersionResolverFactory>();

            // Register the Version resolver
            @this.ServiceCollection.AddSingleton<IVersionResolver>(sp => sp.GetRequiredService<AssemblyVersionResolverFactory>()
                                                                           .Build(assembly, string.Empty));

            // Each call adds another resolver. Registering the same assembly twice gives two
            // resolvers with one name, and VersionLoader keeps the later one. The empty custom
            // name makes the resolver use the assembly title or full name.
            return @this;
        }

        /// <summary>
        /// Tries to add a version resolver that uses the assembly for version information, and a custom display name
        /// </summary>
        /// <param name="assembly">Assembly to resolve version details from</param>
        /// <param name="customName">Custom name to use as the display name for the assembly's version</param>
        /// <returns>Builder to enable fluid configuration</returns>
        /// <exception cref="ArgumentNullException">Thrown when assembly is null, or customName is null/whitespace</exception>
        /// <remarks>The Assembly is still used for version resolution, but the component name is changed</remarks>
        public static IAboutPageBuilder AddAssembly(this IAboutPageBuilder @this, Assembly assembly, string customName)
        {
            if (assembly is null)
            {
                throw new ArgumentNullException(nameof(assembly));
            }

            // Whitespace-only names are rejected too, because the resolver would treat them as
            // absent and fall back to the assembly title.
            if (string.IsNullOrWhiteSpace(customName))
            {
                throw new ArgumentNullException(nameof(customName));
            }

            // Register factory if it doesn't exist
            @this.ServiceCollection.TryAddSingleton<AssemblyVersionResolverFactory>();

            // Register the Version resolver
            @this.ServiceCollection.AddSingleton<IVersionResolver>(sp => sp.GetRequiredService<AssemblyVersionResolverFactory>()
                                                                           .Build(assembly, customName));

            // The resolver is built on first resolution of IVersionResolver and then kept as a
            // singleton, so the assembly and name are fixed for the container's lifetime.
            return @this;
        }
    }
}
