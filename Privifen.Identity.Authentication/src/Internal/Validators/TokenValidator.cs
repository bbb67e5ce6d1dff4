/*
 * Validates JWTs with a shared JsonWebTokenHandler, using TokenValidationParameters built from
 * JwtBearer or OpenIdConnect options. The V1 overloads go through a setup helper that clones the
 * scheme's parameters and turns off the type, issuer and audience checks. That helper supplies
 * signing keys either through the scheme's configuration manager or by fetching its configuration
 * once. ValidateTokenAsync instead keeps the cloned checks but pins the audience to the scheme's
 * Resource. Only cloned parameters are changed; the options themselves are left as they are.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authentication.OpenIdConnect;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Protocols.OpenIdConnect;
using Microsoft.IdentityModel.Tokens;

namespace Privifen.Identity.Authentication.Internal.Validators;

internal class TokenValidator : ITokenValidator
{
    /// <summary>
    /// One handler instance serves every call, and per-call settings travel only in the parameters
    /// passed to it.
    /// </summary>
    private static readonly JsonWebTokenHandler JsonWebTokenHandler = new();

    public async Task<TokenValidationResult> ValidateV1TokenAsync(string token, JwtBearerOptions options, CancellationToken cancellationToken)
    {
        var validationParams = await SetupV1TokenValidationParametersAsync(options, cancellationToken).ConfigureAwait(false);
        return await JsonWebTokenHandler.ValidateTokenAsync(token, validationParams).ConfigureAwait(false);
    }

    public async Task<TokenValidationResult> ValidateV1TokenAsync(string token, OpenIdConnectOptions options, CancellationToken cancellationToken)
    {
        var validationParams = await SetupV1TokenValidationParametersAsync(options, cancellationToken).ConfigureAwait(false);
        return await JsonWebTokenHandler.ValidateTokenAsync(token, validationParams).ConfigureAwait(false);
    }

    public async Task<TokenValidationResult> ValidateTokenAsync(string token, OpenIdConnectOptions options, CancellationToken cancellationToken)
    {
        // Cancellation is checked once, before validation starts. The token is not passed to the
        // handler, so validation runs to completion once begun.
        cancellationToken.ThrowIfCancellationRequested();
        // The token is an access token for the scheme's resource, signed with the authority's
        // keys, which the configuration manager supplies as it does for V1 tokens.
        var validationParams = options.TokenValidationParameters.Clone();
        validationParams.ValidAudience = options.Resource;
        // This only fills in a configuration manager when the cloned parameters lack one. A
        // manager not derived from BaseConfigurationManager becomes null through the as cast,
        // which leaves key resolution to the cloned settings.
        validationParams.ConfigurationManager ??= options.ConfigurationManager as BaseConfigurationManager;
        return await JsonWebTokenHandler.ValidateTokenAsync(token, validationParams).ConfigureAwait(false);
    }

    private static async Task<TokenValidationParameters> SetupV1TokenValidationParametersAsync(JwtBearerOptions jwtBearerOptions, CancellationToken cancellationToken)
    {
        // Cloning keeps the scheme's own parameters unchanged for its regular handling.
        var v1TokenValidationParameters = jwtBearerOptions.TokenValidationParameters.Clone();
        v1TokenValidationParameters.ValidTypes = null;
        v1TokenValidationParameters.ValidateIssuer = false;
        v1TokenValidationParameters.ValidateAudience = false;

        // A BaseConfigurationManager is attached directly so the handler obtains signing keys from
        // it; any other manager is queried once here instead.
        if (jwtBearerOptions.ConfigurationManager is BaseConfigurationManager bcm)
        {
            v1TokenValidationParameters.ConfigurationManager = bcm;
        }
        else if (jwtBearerOptions.ConfigurationManager is not null)
        {
            var config = await jwtBearerOptions.ConfigurationManager.GetConfigurationAsync(cancellationToken).ConfigureAwait(false);
            // The fetched keys are appended to any keys already configured, or used alone when
            // none are. Keys fetched here stay fixed for this call's parameters.
            v1TokenValidationParameters.IssuerSigningKeys = v1TokenValidationParameters.IssuerSigningKeys?.Concat(config.SigningKeys) ??
                                                            config.SigningKeys;
        }

        return v1TokenValidationParameters;
    }

    /// <summary>
    /// Follows the same steps as the JwtBearer overload, applied to the OpenIdConnect options.
    /// </summary>
    private static async Task<TokenValidationParameters> SetupV1TokenValidationParametersAsync(OpenIdConnectOptions oidcOptions, CancellationToken cancellationToken)
    {
        var v1TokenValidationParameters = oidcOptions.TokenValidationParameters.Clone();
        v1TokenValidationParameters.ValidTypes = null;
        v1TokenValidationParameters.ValidateIssuer = false;
        v1TokenValidationParameters.ValidateAudience = false;

        if (oidcOptions.ConfigurationManager is BaseConfigurationManager bcm)
        {
            v1TokenValidationParameters.ConfigurationManager = bcm;
        }
        else if (oidcOptions.ConfigurationManager is not null)
        {
            var config = await oidcOptions.ConfigurationManager.GetConfigurationAsync(cancellationToken).ConfigureAwait(false);
            v1TokenValidationParameters.IssuerSigningKeys = v1TokenValidationParameters.IssuerSigningKeys?.Concat(config.SigningKeys) ??
                                                            config.SigningKeys;
        }

        return v1TokenValidationParameters;
    }
}
