/*
 * Decides whether the Fusion CA validation callbacks are handed out, in two shapes: one for
 * `HttpClientHandler` and one for `SocketsHttpHandler` SslOptions. Both shapes share a single
 * decision. An explicit `TrustFusionCertificateAuthority` value wins. When it is null, the
 * environment name is compared case-insensitively against a set of environments that do not use
 * Fusion-issued certificates. A null callback leaves the handler's default validation in place.
 */
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Privifen.Fusion;

namespace Privifen.Identity.Communication.Certificates;

internal static class CertificateValidationExtensions
{
    private static readonly HashSet<string> EnvironmentsNotUsingFusionCaIssuedTlsCertificates = new(StringComparer.OrdinalIgnoreCase)
    {
        "prod-westus",
        "prod-eastus",
        "demo-westus",
        "systest-r",
    };

    internal static Func<HttpRequestMessage, X509Certificate2?, X509Chain?, SslPolicyErrors, bool>?
        GetFusionCertificateAuthorityCustomValidationCallbackIfRequired(IdentityCommunicationCertificateOptions options)
    {
        ArgumentNullException.ThrowIfNull(options);

        if (!IsFusionCertificateAuthorityValidationRequired(options))
        {
            // Returning null means the caller assigns no callback, so normal platform validation
            // applies.
            return null;
        }

        return FusionCertificateValidation.ServerCertificateCustomValidationCallback;
    }

    internal static RemoteCertificateValidationCallback? GetFusionCertificateAuthorityValidationCallbackIfRequired(IdentityCommunicationCertificateOptions options)
    {
        ArgumentNullException.ThrowIfNull(options);

        if (!IsFusionCertificateAuthorityValidationRequired(options))
        {
            return null;
        }

        return FusionCertificateValidation.ServerCertificateValidationCallback;
    }

    private static bool IsFusionCertificateAuthorityValidationRequired(IdentityCommunicationCertificateOptions options)
    {
        // An explicit false always disables the callback; an explicit true skips the environment
        // check and falls through to true.
        if (options.TrustFusionCertificateAuthority is false)
        {
            return false;
        }

        if (options.TrustFusionCertificateAuthority is null)
        {
            string? environmentName = GetEnvironmentName();
            // An unset environment name is not in the set, so validation stays required.
            if (EnvironmentsNotUsingFusionCaIssuedTlsCertificates.Contains(environmentName))
            {
                return false;
            }
        }

        return true;
    }

    private static string? GetEnvironmentName()
    {
        // `DOTNET_ENVIRONMENT` takes precedence. For example, "Development" there and
        // "prod-westus" in `ASPNETCORE_ENVIRONMENT` yields "Development", so the callback is
        // required.
        return Environment.GetEnvironmentVariable("DOTNET_ENVIRONMENT")
               ?? Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT");
    }
}
