/*
 * Collects component versions from every registered IVersionResolver into a name-to-version
 * dictionary. Resolvers without a name are skipped before they start, and the rest run
 * concurrently. Failures are logged and turned into empty versions, which are then left out of the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Privifen.WebPlatform.AboutPage.Abstractions;
using Microsoft.Extensions.Logging;

namespace Privifen.WebPlatform.AboutPage
{
    /// <summary>
    /// Facade for loading resolved versions
    /// </summary>
    public sealed class VersionLoader
    {
        /// <summary>
        /// Holds every IVersionResolver registration, e.g. one per AddAssembly call.
        /// </summary>
        private readonly IEnumerable<IVersionResolver> _resolvers;
        private readonly ILogger<VersionLoader> _logger;

        /// <summary>
        /// Prime constructor
        /// </summary>
        public VersionLoader(IEnumerable<IVersionResolver> resolvers, ILogger<VersionLoader> logger)
        {
            _resolvers = resolvers ?? throw new ArgumentNullException(nameof(resolvers));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// Loads the component versions
        /// </summary>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Binary of components with version numbers</returns>
        public async Task<Dictionary<string, string>> LoadVersionInfo(CancellationToken ct)
        {
            List<Task<(string, string)>> loaders = new List<Task<(string, string)>>();

            foreach (IVersionResolver resolver in _resolvers)
            {
                // This is checked before starting, so nameless resolvers never run.
                if (string.IsNullOrWhiteSpace(resolver.ComponentName))
                {
                    _logger.LogWarning("Ignoring version resolver {TypeName} - no ComponentName specified.", resolver.GetType().FullName);
                    continue;
                }

                // Tasks are gathered without awaiting, so slow resolvers overlap.
                loaders.Add(LoadVersion(resolver, ct));
            }

            // This call will not throw if exceptions are observed, all exceptions are rolled up into the LoadVersion function
            var versions = await Task.WhenAll(loaders);
            // If the token was canceled, e.g. by the details timeout, this throws even though each
            // resolver's own errors were swallowed.
            ct.ThrowIfCancellationRequested();

            Dictionary<string, string> toReturn = new Dictionary<string, string>();
            foreach (var (componentName, version) in versions)
            {
                // Empty versions come from failed resolvers or from resolvers that returned
                // nothing.
                if (string.IsNullOrWhiteSpace(version))
                {
                    _logger.LogWarning("Ignoring version resolver {ComponentName} - no Version specified", componentName);
                    continue;
                }

                // Results follow resolver order, so with duplicate names, e.g. two AddAssembly
                // calls with the same custom name, the later version wins.
                toReturn[componentName] = version;
            }

            return toReturn;
        }

        private async Task<(string, string)> LoadVersion(IVersionResolver resolver, CancellationToken ct)
        {
            try
            {
                string version = await resolver.ResolveVersionAsync(ct);
                return new ValueTuple<string, string>(resolver.ComponentName, version);
            }
            catch (Exception e)
            {
                // This also catches cancellation of a single resolver, which is logged as an error
                // and yields an empty version.
                _logger.LogError(e, "Error while loading version for {ComponentName}", resolver.ComponentName);
                return new ValueTuple<string, string>(resolver.ComponentName, String.Empty);
            }
        }
    }
}
