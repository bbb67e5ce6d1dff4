#nullable enable

using System;
using System.Collections.Generic;
using System.Security.Claims;

namespace Privifen.Identity.Authentication.Models;

/// <summary>
/// Provides a container for a cookies validation context.
/// </summary>
public class ClaimsExtensionContext
{
    /// <summary>
    /// Gets the current claims of the principal.
    /// </summary>
    public IReadOnlyCollection<Claim>? Current { get; init; }

    /// <summary>
    /// Gets the list of extended claims to be added to the principal.
    /// </summary>
    public List<Claim> ExtendedClaims { get; init; } = [];

    /// <summary>
    /// Gets or sets the lifetime of the extended claims.
    /// </summary>
    /// <remarks>
    /// When not set, the extended claims will be valid for the lifetime of the application.
    /// </remarks>
    public TimeSpan? ExtendedIdentityLifetime { get; set; } = TimeSpan.FromMinutes(5);
}
