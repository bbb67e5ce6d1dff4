/*
 * Adds claims from an IClaimsExtender to the principal of each authenticated request and caches
 * the extender's result per subject in IMemoryCache. TransformAsync reads the subject and builds
 * the cache key with CreateCacheKey. It then looks up the cached claim list for that key, or
 * builds it on a miss. Finally it appends to the principal's first identity only the claims whose
 * type that identity did not already carry. A principal without a readable subject is returned
 * unchanged, and a failing extender surfaces as an InvalidOperationException.
 */
using System;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;

using Privifen.Identity.Authentication.Models;
using Privifen.Identity.Communication.Claims;
using Privifen.Identity.Communication.Internal;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Caching.Memory;

namespace Privifen.Identity.Authentication.Internal.Claims
{
    internal class ClaimsExtensionTransformer
        : IClaimsTransformation
    {
        private readonly IClaimsExtender claimsExtender;
        private readonly IMemoryCache memoryCache;

        public ClaimsExtensionTransformer(
            IClaimsExtender claimsExtender,
            IMemoryCache memoryCache)
        {
            this.claimsExtender = claimsExtender ?? throw new ArgumentNullException(nameof(claimsExtender));
            this.memoryCache = memoryCache ?? throw new ArgumentNullException(nameof(memoryCache));
        }

        /// <summary>
        /// Transforms a claims principal by extending its claims.
        /// </summary>
        /// <param name="principal">The claims principal.</param>
        /// <returns>The task.</returns>
        public async Task<ClaimsPrincipal> TransformAsync(ClaimsPrincipal principal)
        {
            ArgumentNullException.ThrowIfNull(principal);

            string subject;
            try
            {
                // Any exception from GetUserId, not only a missing subject, sends the principal
                // back untouched below.
                subject = principal.GetUserId().ToString();
            }
            catch
            {
                // This can happen when the principal does not contain a subject. For example,
                // when we're dealing with client credentials tokens.
                return principal;
            }

            // The factory runs only on a cache miss. On a hit, the claims cached for this subject
            // are reused and the extender is not called, even if the principal's current claims
            // differ.
            var extendedClaims = await this.memoryCache.GetOrCreateAsync(
                    ClaimsExtensionTransformer.CreateCacheKey(subject),
                    async cacheEntry =>
                    {
                        // The extender receives a snapshot array of the principal's claims as they
                        // stand before any extension.
                        var context = new ClaimsExtensionContext
                        {
                            Current = principal.Claims.ToArray(),
                        };
                        try
                        {
                            // The ignore scope wraps only the extender call and ends before the
                            // cache entry is configured.
                            using (AuthContext.IgnoreRequestContextBecause("This is called as part of 'AuthenticateAsync'. We want to ignore the request context here to prevent the `IdentityCommunicationDelegatingHandler` from using the `IUserTokenManagementServer` that also internally calls `AuthenticateAsync` to get the user's token and would lead to a stack overflow exception."))
                            {
                                await this.claimsExtender.ExtendAsync(context).ConfigureAwait(false);
                            }
                        }
                        catch (Exception e)
                        {
                            throw new InvalidOperationException(
                                $"An exception occurred extending claims for subject '{subject}'.", e);
                        }

                        // Set cache expiration
                        cacheEntry.AbsoluteExpiration = DateTimeOffset.UtcNow.Add(context.ExtendedIdentityLifetime ?? TimeSpan.Zero);

                        // Expiry was set just above from ExtendedIdentityLifetime. A lifetime of
                        // 10 minutes keeps this list cached for 10 minutes, while a null lifetime
                        // becomes TimeSpan.Zero, so the entry expires at the moment it is stored.
                        return context.ExtendedClaims;
                    })
                .ConfigureAwait(false);

            var identity = principal.Identities.First();
            // The clone is taken before any claim is added, so only claim types present originally
            // block an extended claim. Two extended claims of a type the identity lacked are both
            // added: with original type name and extended name, role, role, both role claims are
            // added and name is skipped.
            var originalIdentity = identity.Clone();
            foreach (var extendedClaim in extendedClaims)
            {
                // An extender may not overwrite existing claims.
                if (originalIdentity.HasClaim(c => c.Type == extendedClaim.Type))
                {
                    continue;
                }

                identity.AddClaim(extendedClaim);
            }

            // The returned principal wraps only the first identity, which has been changed in
            // place.
            return new ClaimsPrincipal(identity);
        }

        private static string CreateCacheKey(string subject)
        {
            // Example: subject 42 gives the key ClaimsExtensionTransformer:42.
            return $"{nameof(ClaimsExtensionTransformer)}:{subject}";
        }
    }
}
