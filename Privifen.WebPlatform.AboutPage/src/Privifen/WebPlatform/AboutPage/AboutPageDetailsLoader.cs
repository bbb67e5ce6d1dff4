using System;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using Privifen.WebPlatform.AboutPage.Abstractions;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Privifen.WebPlatform.AboutPage
{
    /// <summary>
    /// Default implementation of <see cref="IAboutPageDetailsLoader"/>
    /// </summary>
    public sealed class AboutPageDetailsLoader : IAboutPageDetailsLoader
    {
        private readonly ILogger<AboutPageDetailsLoader> _logger;

        private readonly IMemoryCache _memCache;

        private readonly IOptions<AboutPageOptions> _options;

        private readonly VersionLoader _versionLoader;

        private readonly ICertificateDetailsLoader _certDetailsLoader;

        private const string MemCacheKey = "ABOUT_PAGE_DETAILS";

        /// <summary>
        /// Prime constructor
        /// </summary>
        /// <param name="versionLoader">Loader that retrieves version information on configured resolvers</param>
        /// <param name="certDetailsLoader">Loader that retrieves certification information</param>
        /// <param name="memCache">Memory cache to utilize to cache the final binary</param>
        /// <param name="options">Options for the module</param>
        /// <param name="logger">Logger to utilize</param>
        /// <exception cref="ArgumentNullException">Thrown when parameters are null</exception>
        public AboutPageDetailsLoader(VersionLoader versionLoader, ICertificateDetailsLoader certDetailsLoader, IMemoryCache memCache, IOptions<AboutPageOptions> options, ILogger<AboutPageDetailsLoader> logger)
        {
            _memCache = memCache ?? throw new ArgumentNullException(nameof(memCache));
            _options = options ?? throw new ArgumentNullException(nameof(options));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _versionLoader = versionLoader ?? throw new ArgumentNullException(nameof(versionLoader));
            _certDetailsLoader = certDetailsLoader ?? throw new ArgumentNullException(nameof(certDetailsLoader));
        }

        /// <inheritdoc />
        public Task<AboutPageDetails> LoadAboutDetailsAsync(CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();

            // One cache entry serves every request. The token from the request that creates the
            // entry also governs the build, so cancelling that request can produce the partial,
            // short-lived result below.
            return _memCache.GetOrCreateAsync(MemCacheKey, e => BuildAboutDetails(e, ct));
        }

        /// <summary>
        /// Central location of where to build the about details that the page will establish
        /// </summary>
        /// <param name="entry">Cache entry to utilize</param>
        /// <param name="ct">Cancellation Token</param>
        /// <returns>Binary of the deserialized type</returns>
        private async Task<AboutPageDetails> BuildAboutDetails(ICacheEntry entry, CancellationToken ct)
        {
            AboutPageDetails details = new AboutPageDetails();

            // The timeout source bounds collection to DetailsLoadTimeout; linking it with the
            // request token stops loading on whichever fires first.
            using CancellationTokenSource timeoutCts = new CancellationTokenSource(_options.Value.DetailsLoadTimeout);
            using CancellationTokenSource cts = CancellationTokenSource.CreateLinkedTokenSource(timeoutCts.Token, ct);

            // Version loading and certificate loading run in sequence, so both together must fit
            // within the timeout.
            try
            {
                // Component Versions
                details.ComponentVersions = await _versionLoader.LoadVersionInfo(cts.Token);

                // Certificates
                details.CertificateDetails = await _certDetailsLoader.LoadCertificateDetails(cts.Token);

                // No expiration is set on success, so the entry stays until the cache evicts it
                // and later upgrades are not shown until then.
                return details;
            }
            catch (OperationCanceledException e)
            {
                // Partial details are returned rather than rethrowing. Versions may be an empty
                // dictionary and certificate details null. The 1 ms expiry makes the next request
                // rebuild instead of reusing the incomplete result.
                _logger.LogWarning(e, "Load About Details canceled after timeout.");

                // Don't cancel, just force immediate expiration
                entry.SetAbsoluteExpiration(TimeSpan.FromMilliseconds(1));

                return details;
            }
        }
    }
}
