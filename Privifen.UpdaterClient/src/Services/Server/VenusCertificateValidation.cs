/*
 * Validates server TLS certificates for HTTP requests. A chain that fails normal validation is
 * accepted only when it builds to a root certificate kept in a file in the client folder. The root
 * is loaded on first need, and successful results are cached per certificate thumbprint. A watcher
 * on that one file clears both the loaded root and the cache when the file changes or is deleted,
 * so saving or deleting the root through this class takes effect on later validations.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Microsoft.Extensions.Logging;

namespace Privifen.UpdaterClient.Services.Server
{
    public sealed class VenusCertificateValidation : IVenusCertificateValidation, IDisposable
    {
        private readonly ILogger<VenusCertificateValidation> logger;
        private readonly string filePath;
        private readonly FileSystemWatcher watcher;

        private X509Certificate2? rootCertificate;
        /// <summary>
        /// This is a concurrent dictionary because the watcher's events run on other threads and
        /// may clear it while a validation reads it.
        /// </summary>
        private readonly ConcurrentDictionary<string, ValidationCacheEntry> validationCache = new();

        /// <summary>
        /// Time before validation result cache will expire.
        /// </summary>
        internal const int ValidationCacheEntryExpirationMinutes = 10;

        public VenusCertificateValidation(ILogger<VenusCertificateValidation> logger, string updaterClientFolder)
        {
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));

            filePath = Path.Combine(updaterClientFolder, "PrivifenVenusControlSuiteRootCA.crt");
            watcher = new FileSystemWatcher(updaterClientFolder, Path.GetFileName(filePath));
            watcher.Changed += FileChangeDetected;
            watcher.Deleted += FileChangeDetected;
            watcher.Error += FileWatcherError;
            watcher.EnableRaisingEvents = true;
        }

        public bool ValidateServerCertificate(
            HttpRequestMessage request,
            X509Certificate2? serverCertificate,
            X509Chain? chain,
            SslPolicyErrors errors)
        {
            if (serverCertificate is null || chain is null)
            {
                return false;
            }

            if (errors == SslPolicyErrors.None)
            {
                return true;
            }

            // Validation after this point is specific to Venus certificate issues.
            if ((errors & ~SslPolicyErrors.RemoteCertificateChainErrors) != 0)
            {
                // Name mismatches and a missing certificate are rejected outright; only chain
                // errors can be rescued by the custom root.
                return false;
            }

            if (rootCertificate is null)
            {
                // Without the root file no fallback is possible, so the request is rejected, and
                // loading is tried again on the next call.
                if (!File.Exists(filePath))
                {
                    return false;
                }
                rootCertificate = new X509Certificate2(filePath);
            }

            string thumbprint = serverCertificate.Thumbprint;
            // A cached entry is used only until it expires. An expired entry falls through to a
            // fresh chain build and is overwritten if that build succeeds.
            if (validationCache.TryGetValue(thumbprint, out ValidationCacheEntry entry) &&
                entry.ExpirationUtc > DateTime.UtcNow)
            {
                return entry.IsValid;
            }

            // Every element after the leaf is added as an extra certificate, and trust is limited
            // to the saved root alone, so the chain must end at that root.
            foreach (X509ChainElement element in chain.ChainElements.Skip(1))
            {
                chain.ChainPolicy.ExtraStore.Add(element.Certificate);
            }
            chain.ChainPolicy.CustomTrustStore.Clear();
            chain.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
            chain.ChainPolicy.CustomTrustStore.Add(rootCertificate);
            bool isValid = chain.Build(serverCertificate);
            // Only successes are cached, so a failing certificate is rebuilt on every call. The
            // expiry is the earlier of ten minutes from now and the certificate's NotAfter, so a
            // certificate that expires in four minutes is cached for four.
            if (isValid)
            {
                DateTime proposedExpiration = DateTime.UtcNow.AddMinutes(ValidationCacheEntryExpirationMinutes);
                DateTime certificateExpiration = serverCertificate.NotAfter.ToUniversalTime();
                validationCache[thumbprint] = new ValidationCacheEntry(isValid, certificateExpiration < proposedExpiration ? certificateExpiration : proposedExpiration);
            }

            return isValid;
        }

        public void SaveRootCertificate(Stream stream)
        {
            byte[] data = new byte[stream.Length];
            // The stream is read in full by its Length, and the bytes are parsed as a certificate
            // before writing. Data that cannot be parsed throws, and the existing file is left
            // unchanged.
            stream.ReadExactly(data, 0, data.Length);

            // Validate the certificate data before saving it to the file system.
            using X509Certificate2 _ = new(data);

            File.WriteAllBytes(filePath, data);
            logger.LogInformation("Saved Venus root certificate to local file system.");
        }

        public void DeleteRootCertificate()
        {
            File.Delete(filePath);
            logger.LogInformation("Deleted Venus root certificate from local file system.");
        }

        public void Dispose()
        {
            rootCertificate?.Dispose();
            watcher.EnableRaisingEvents = false;
            watcher.Changed -= FileChangeDetected;
            watcher.Deleted -= FileChangeDetected;
            watcher.Error -= FileWatcherError;
            watcher.Dispose();
        }

        /// <summary>
        /// This runs on the watcher's thread and ignores events for other paths. The half-second
        /// sleep blocks that thread before the loaded root and cached results are dropped.
        /// </summary>
        private void FileChangeDetected(object sender, FileSystemEventArgs e)
        {
            if (!string.Equals(filePath, e.FullPath, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            logger.LogInformation("File watcher for Venus root certificate file detected {ChangeType}. Cached value will be cleared.", e.ChangeType);

            // Give some time for the file to be saved before clearing the cache
            Thread.Sleep(TimeSpan.FromSeconds(0.5));
            rootCertificate = null;
            validationCache.Clear();
        }

        private void FileWatcherError(object sender, ErrorEventArgs e)
        {
            logger.LogError(e.GetException(), "Unable to detect future changes to Venus root certificate file.");
        }

        private readonly record struct ValidationCacheEntry(bool IsValid, DateTime ExpirationUtc);
    }
}
