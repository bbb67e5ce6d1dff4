/*
 * Holds the lifetime copied onto extended identities, five minutes by default.
 */
using System;

namespace Privifen.Identity.Authentication.ClaimsExtensions.Fusion
{
    public class FusionUserClaimsExtensionOptions
    {
        public TimeSpan? ExtendedIdentityLifetime { get; set; } = TimeSpan.FromMinutes(5);
    }
}
