/*
 * Builds AssemblyVersionResolver instances for the AddAssembly registrations, giving each one a
 * logger from the injected logger factory.
 */
using System.Reflection;
using Privifen.WebPlatform.AboutPage.Abstractions;
using Microsoft.Extensions.Logging;

namespace Privifen.WebPlatform.AboutPage
{
    /// <summary>
    /// Creates AssemblyVersionResolver's with logging configured for the client
    /// </summary>
    internal sealed class AssemblyVersionResolverFactory
    {
        private readonly ILoggerFactory _loggerFactory;

        public AssemblyVersionResolverFactory(ILoggerFactory loggerFactory)
        {
            _loggerFactory = loggerFactory;
        }

        public AssemblyVersionResolver Build(Assembly assembly, string customName)
        {
            // A null custom name becomes empty, so the resolver falls back to the assembly title
            // or full name.
            return new AssemblyVersionResolver(assembly, customName ?? string.Empty, _loggerFactory.CreateLogger<AssemblyVersionResolver>());
        }
    }
}
