using System;
using Privifen.Identity.Authentication.Internal.Claims;
using Privifen.Identity.Authentication.Models;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.DependencyInjection;

namespace Privifen.Identity.Authentication.Extensions;

/// <summary>Extension methods for <see cref="AuthenticationBuilder"/>.</summary>
public static class ClaimsExtensionsAuthenticationBuilderExtensions
{
    #region Methods

    /// <summary>Configures extensions to changes the user identity based on the claims and authentication scheme.</summary>
    /// <param name="authBuilder">The authentication builder.</param>
    /// <typeparam name="T">The type of <see cref="IClaimsExtender"/> to use for extending claims.</typeparam>
    /// <returns>The instance of <see cref="AuthenticationBuilder"/> for chaining other method calls.</returns>
    public static AuthenticationBuilder AddClaimsExtensions<T>(this AuthenticationBuilder authBuilder) where T : class, IClaimsExtender
    {
        // AddTransient appends rather than tries-to-add, so calling this twice adds a second
        // registration. A single resolve returns the last one registered. AddMemoryCache does
        // tolerate repeated calls.
        ArgumentNullException.ThrowIfNull(authBuilder);

        // Add a claims extender.
        authBuilder.Services.AddTransient<IClaimsExtender, T>();

        // Add a claims transformer.
        authBuilder.Services.AddTransient<IClaimsTransformation, ClaimsExtensionTransformer>();

        // Add memory cache for claims transformation.
        authBuilder.Services.AddMemoryCache();

        return authBuilder;
    }

    /// <summary>Configures extensions to changes the user identity based on the claims and authentication scheme.</summary>
    /// <param name="authBuilder">The authentication builder.</param>
    /// <typeparam name="T">The type of <see cref="IClaimsExtender"/> to use for extending claims.</typeparam>
    /// <returns>The instance of <see cref="AuthenticationBuilder"/> for chaining other method calls.</returns>
    public static IIdentityAuthenticationBuilder AddClaimsExtensions<T>(this IIdentityAuthenticationBuilder authBuilder) where T : class, IClaimsExtender
    {
        ArgumentNullException.ThrowIfNull(authBuilder);

        // Delegates to the underlying builder, so both overloads register exactly the same
        // services.
        authBuilder.Builder.AddClaimsExtensions<T>();

        return authBuilder;
    }

    #endregion
}
