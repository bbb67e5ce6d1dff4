// Stands in for the identity server's token signing: one RSA key, kept in the data folder so
// tokens outlive a restart, published as the jwks; tokens are RS256 JWTs with the key's kid.
using System.Net.Http.Headers;
using System.Security.Cryptography;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace StandInServers.Identity;

public sealed class TokenIssuer
{
    public const string ResourcePrefix = "urn:obdenia:app:";

    public static readonly TimeSpan Lifetime = TimeSpan.FromHours(1);

    private static readonly JsonWebTokenHandler Handler = new();

    private readonly RsaSecurityKey key;

    public TokenIssuer(string dataFolder)
    {
        string path = Path.Combine(dataFolder, "identity-signing-key.pem");
        RSA rsa = RSA.Create(2048);
        if (File.Exists(path))
        {
            rsa.ImportFromPem(File.ReadAllText(path));
        }
        else
        {
            Directory.CreateDirectory(dataFolder);
            File.WriteAllText(path, rsa.ExportPkcs8PrivateKeyPem());
        }

        key = new RsaSecurityKey(rsa);
        key.KeyId = Base64UrlEncoder.Encode(key.ComputeJwkThumbprint());
    }

    public object Jwks()
    {
        RSAParameters parameters = key.Rsa.ExportParameters(false);
        return new
        {
            keys = new[]
            {
                new { kty = "RSA", use = "sig", alg = "RS256", kid = key.KeyId, n = Base64UrlEncoder.Encode(parameters.Modulus), e = Base64UrlEncoder.Encode(parameters.Exponent) },
            },
        };
    }

    /// <summary>
    /// Signs a token with the claims, for the audience when one is given.
    /// </summary>
    public string Issue(string issuer, string? audience, IDictionary<string, object> claims, string type = "at+jwt")
    {
        DateTime now = DateTime.UtcNow;
        return Handler.CreateToken(new SecurityTokenDescriptor
        {
            Issuer = issuer,
            Audience = audience,
            Claims = claims,
            IssuedAt = now,
            NotBefore = now,
            Expires = now + Lifetime,
            TokenType = type,
            SigningCredentials = new SigningCredentials(key, SecurityAlgorithms.RsaSha256),
        });
    }

    /// <summary>
    /// The token if this server signed it and it has not expired (and is for the audience, when
    /// one is given); otherwise null.
    /// </summary>
    public async Task<JsonWebToken?> ValidateAsync(string? token, string? audience = null)
    {
        if (string.IsNullOrWhiteSpace(token))
        {
            return null;
        }

        TokenValidationResult result = await Handler.ValidateTokenAsync(token, new TokenValidationParameters
        {
            IssuerSigningKey = key,
            ValidateIssuer = false,
            ValidateAudience = audience is not null,
            ValidAudience = audience,
        });
        return result.IsValid ? (JsonWebToken)result.SecurityToken : null;
    }

    /// <summary>
    /// The request's Bearer token, validated as above.
    /// </summary>
    public Task<JsonWebToken?> ValidateBearerAsync(HttpRequest request, string? audience = null)
        => AuthenticationHeaderValue.TryParse(request.Headers.Authorization, out AuthenticationHeaderValue? header) && header.Scheme == "Bearer"
            ? ValidateAsync(header.Parameter, audience)
            : Task.FromResult<JsonWebToken?>(null);
}
