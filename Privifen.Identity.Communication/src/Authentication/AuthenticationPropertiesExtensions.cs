/*
 * Converts between a Duende `UserToken` and the named tokens stored in `AuthenticationProperties`,
 * using the names "access_token", "expires_at", "token_type" and "refresh_token". `StoreUserToken`
 * writes the expiration in round-trip ("o") invariant form, which `GetUserToken` parses back with
 * `DateTimeOffset.TryParse`.
 */
using Duende.AccessTokenManagement.OpenIdConnect;
using Microsoft.AspNetCore.Authentication;

namespace Privifen.Identity.Communication.Authentication;

/// <summary>
///     Extensions for <see cref="AuthenticationProperties" />.
/// </summary>
internal static class AuthenticationPropertiesExtensions
{
    /// <summary>
    ///     Get a <see cref="UserToken" /> from the tokens in <see cref="AuthenticationProperties" />.
    /// </summary>
    /// <param name="properties">The properties to extract the token data from.</param>
    /// <returns>The user token.</returns>
    public static UserToken GetUserToken(this AuthenticationProperties properties)
    {
        ArgumentNullException.ThrowIfNull(properties);

        // Each token absent from the properties comes back as null, so the returned `UserToken`
        // can have null fields.
        string? accessToken = properties.GetTokenValue("access_token");
        // A missing or unparseable "expires_at" makes `TryParse` fail, and `Expiration` then falls
        // back to `DateTimeOffset.MinValue`.
        bool parsed = DateTimeOffset.TryParse(properties.GetTokenValue("expires_at"), out DateTimeOffset expiration);
        string? refreshToken = properties.GetTokenValue("refresh_token");
        string? tokenType = properties.GetTokenValue("token_type");

        return new UserToken
               {
                   AccessToken = accessToken,
                   AccessTokenType = tokenType,
                   Expiration = parsed ? expiration : DateTimeOffset.MinValue,
                   RefreshToken = refreshToken,
               };
    }

    /// <summary>
    ///     Take a <see cref="UserToken" /> and store its data as <see cref="AuthenticationProperties" />.
    /// </summary>
    /// <param name="properties">Properties to store the token data in.</param>
    /// <param name="userToken">The token data.</param>
    public static void StoreUserToken(this AuthenticationProperties properties, UserToken userToken)
    {
        ArgumentNullException.ThrowIfNull(properties);
        ArgumentNullException.ThrowIfNull(userToken);
        // A blank or whitespace-only access token is rejected, so stored properties always carry a
        // usable "access_token".
        if (string.IsNullOrWhiteSpace(userToken.AccessToken))
        {
            throw new ArgumentException("The access token cannot be null or empty.", nameof(userToken));
        }

        // "access_token" and "expires_at" are always written. A default `Expiration` is stored
        // too, as the "o" form of `DateTimeOffset.MinValue`.
        var tokens = new List<AuthenticationToken>
                     {
                         new()
                         {
                             Name = "access_token",
                             Value = userToken.AccessToken,
                         },
                         new()
                         {
                             Name = "expires_at",
                             Value = userToken.Expiration
                                              .ToString("o", System.Globalization.CultureInfo.InvariantCulture),
                         },
                     };

        // The token type is written only when it is non-blank. A blank value is therefore read
        // back by `GetUserToken` as null.
        if (!string.IsNullOrWhiteSpace(userToken.AccessTokenType))
        {
            tokens.Add(new AuthenticationToken
                       {
                           Name = "token_type",
                           Value = userToken.AccessTokenType,
                       });
        }

        // The refresh token is skipped when blank, so a later read gets null for it.
        if (!string.IsNullOrWhiteSpace(userToken.RefreshToken))
        {
            tokens.Add(new AuthenticationToken
                       {
                           Name = "refresh_token",
                           Value = userToken.RefreshToken,
                       });
        }

        // `StoreTokens` replaces the whole previous token set. An old refresh token is therefore
        // dropped if the new `UserToken` has none.
        properties.StoreTokens(tokens);
    }
}
