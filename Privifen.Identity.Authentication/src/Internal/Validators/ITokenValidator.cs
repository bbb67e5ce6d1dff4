/*
 * Validates tokens against the settings of an existing JWT-bearer or OpenID Connect scheme.
 * Failures come back as a TokenValidationResult instead of being thrown.
 */
using System.Threading;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authentication.OpenIdConnect;
using Microsoft.IdentityModel.Tokens;

namespace Privifen.Identity.Authentication.Internal.Validators;

internal interface ITokenValidator
{
    /// <summary>
    /// The V1 check exists in two forms, one per scheme options type, so either handler kind can
    /// call it.
    /// </summary>
    Task<TokenValidationResult> ValidateV1TokenAsync(
        string token,
        JwtBearerOptions options,
        CancellationToken cancellationToken
        );

    Task<TokenValidationResult> ValidateV1TokenAsync(
        string token,
        OpenIdConnectOptions options,
        CancellationToken cancellationToken
        );

    /// <summary>
    /// The non-V1 check takes OpenID Connect options only.
    /// </summary>
    Task<TokenValidationResult> ValidateTokenAsync(
        string token,
        OpenIdConnectOptions options,
        CancellationToken cancellationToken
        );
}
