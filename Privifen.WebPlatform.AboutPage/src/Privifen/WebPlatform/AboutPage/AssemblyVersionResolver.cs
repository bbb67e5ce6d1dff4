/*
 * Reports one assembly's component name and version for the about page. The name comes from the
 * custom name, then the title attribute, then the full assembly name. The version comes from the
 * informational version attribute, then the assembly version.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Privifen.WebPlatform.AboutPage.Abstractions;
using Microsoft.Extensions.Logging;

namespace Privifen.WebPlatform.AboutPage
{
    /// <summary>
    /// A simple version resolver that may be configured with an assembly to resolve the version from the assembly
    /// </summary>
    internal sealed class AssemblyVersionResolver : IVersionResolver
    {
        /// <summary>
        /// The name is recomputed on every read, and VersionLoader reads it several times per
        /// resolver.
        /// </summary>
        public string ComponentName => ResolveName();

        public Assembly Assembly { get; }

        public string CustomName { get; }

        private readonly ILogger<AssemblyVersionResolver> _logger;

        public AssemblyVersionResolver(Assembly assembly, string customName,  ILogger<AssemblyVersionResolver> logger)
        {
            Assembly = assembly ?? throw new ArgumentNullException(nameof(assembly));
            // The custom name may be empty; ResolveName then falls back to the assembly's own
            // metadata.
            CustomName = customName;
            _logger = logger;
        }

        /// <inheritdoc />
        public Task<string> ResolveVersionAsync(CancellationToken token)
        {
            string? version = Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
            if (version is null)
            {
                version = Assembly.GetName().Version?.ToString() ?? string.Empty;
            }

            _logger.LogDebug("Resolved version {Version} for component {ComponentName}", version, ComponentName);

            // The version is already computed, so it is wrapped in a completed task.
            return Task.FromResult(version);
        }

        private string ResolveName()
        {
            // A whitespace-only custom name counts as none.
            if (!string.IsNullOrWhiteSpace(CustomName))
            {
                return CustomName;
            }

            return Assembly.GetCustomAttribute<AssemblyTitleAttribute>()?.Title ?? Assembly.GetName().FullName;
        }
    }
}
