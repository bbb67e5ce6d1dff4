/*
 * Issued access and refresh tokens with absolute expiry and originating request parameters.
 */
namespace Privifen.Identity.Communication.Authentication.TokenExchange.Models;

public record TokenExchangeToken(
    string AccessToken,
    string RefreshToken,
    DateTimeOffset Expiration,
    TokenExchangeTokenRequestParameters RequestParameters);
