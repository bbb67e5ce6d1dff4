using System.Security.Claims;
using System.Text.Json;
using System.Text.Json.Nodes;
using Privifen.Identity.Communication.Authentication.TokenExchange.Models;
using IdentityModel;
using Microsoft.IdentityModel.Tokens;

namespace Privifen.Identity.Communication.Claims;

/// <summary>
///     Provides extension methods for <see cref="ClaimsPrincipal" />.
/// </summary>
public static class ClaimsPrincipalExtensions
{
    /// <summary>
    ///     Gets the "sub" claim value from a <see cref="ClaimsPrincipal" />.
    /// </summary>
    /// <param name="claimsPrincipal"><see cref="ClaimsPrincipal" /> to get user id from.</param>
    /// <returns>User identifier.</returns>
    public static Guid GetUserId(this ClaimsPrincipal claimsPrincipal)
    {
        ArgumentNullException.ThrowIfNull(claimsPrincipal);

        return claimsPrincipal.Claims.GetUserId();
    }

    /// <summary>
    ///     Gets the "sub" (preferred) or "client_sub" claim value from a <see cref="ClaimsPrincipal" />.
    /// </summary>
    /// <param name="claims">Claims to get user id from.</param>
    /// <returns>User identifier.</returns>
    public static Guid GetUserId(this IEnumerable<Claim> claims)
    {
        ArgumentNullException.ThrowIfNull(claims);

        // Both types are gathered so that "sub" wins regardless of claim order. Only the first
        // claim of each type is ever used. Example: claims [client_sub=X, sub=Y] return Y.
        Claim[] subClaims = claims.Where(c => c.Type is JwtClaimTypes.Subject or IdentityServerClaimTypes.ClientSubject).ToArray();
        if (subClaims.Length == 0)
        {
            throw new SecurityTokenException($"Did not find claim type '{JwtClaimTypes.Subject}' or '{IdentityServerClaimTypes.ClientSubject}' in claims principal.");
        }

        Claim? subClaim = subClaims.FirstOrDefault(c => c.Type == JwtClaimTypes.Subject);
        if (subClaim is not null)
        {
            // An unparsable "sub" throws instead of falling back to "client_sub".
            if (!Guid.TryParse(subClaim.Value, out Guid id))
            {
                throw new SecurityTokenException($"Claim type '{JwtClaimTypes.Subject}' with value '{subClaim.Value}' in claims principal could not be parsed as a Guid.");
            }

            return id;
        }

        // This cannot fail, because the array is non-empty and holds no "sub", so a "client_sub"
        // claim is present.
        Claim clientSubClaim = subClaims.First(c => c.Type == IdentityServerClaimTypes.ClientSubject);
        if (!Guid.TryParse(clientSubClaim.Value, out Guid clientSubId))
        {
            throw new SecurityTokenException(
                $"Claim type '{IdentityServerClaimTypes.ClientSubject}' with value '{clientSubClaim.Value}' in claims principal could not be parsed as a Guid.");
        }

        return clientSubId;
    }

    /// <summary>
    ///     Gets the "client_id" claim value from a <see cref="ClaimsPrincipal" />.
    /// </summary>
    /// <param name="claimsPrincipal"><see cref="ClaimsPrincipal" /> to get client id from.</param>
    /// <returns>Client identifier.</returns>
    public static string GetClientId(this ClaimsPrincipal claimsPrincipal)
    {
        ArgumentNullException.ThrowIfNull(claimsPrincipal);

        return claimsPrincipal.Claims.GetClientId();
    }

    /// <summary>
    ///     Gets the "client_id" claim value from <see cref="Claim" />s.
    /// </summary>
    /// <param name="claims">Claims to get client id from.</param>
    /// <returns>Client identifier.</returns>
    public static string GetClientId(this IEnumerable<Claim> claims)
    {
        ArgumentNullException.ThrowIfNull(claims);

        // The first "client_id" claim wins, and its value is returned as is, even if empty.
        Claim clientIdClaim = claims.FirstOrDefault(c => c.Type == JwtClaimTypes.ClientId) ??
                              throw new SecurityTokenException($"Missing claim type '{JwtClaimTypes.ClientId}' in claims principal.");

        return clientIdClaim.Value;
    }

    /// <summary>
    ///     Gets the "actor" or "act" claim value from a <see cref="ClaimsPrincipal" />. Returns null if the "actor" or "act" claim is not found.
    /// </summary>
    /// <param name="claimsPrincipal"><see cref="ClaimsPrincipal" /> to get actor from.</param>
    /// <returns>Actor.</returns>
    /// <exception cref="SecurityTokenException">Claim is incorrectly formatted.</exception>
    public static ActorClaimValue? GetActor(this ClaimsPrincipal claimsPrincipal)
    {
        ArgumentNullException.ThrowIfNull(claimsPrincipal);

        return claimsPrincipal.Claims.GetActor();
    }

    /// <summary>
    ///     Gets the "actor" or "act" claim value from <see cref="Claim" />s. Returns null if the "actor" or "act" claim is not found.
    /// </summary>
    /// <param name="claims">Claims to get actor from.</param>
    /// <returns>Actor.</returns>
    /// <exception cref="SecurityTokenException">Claim is incorrectly formatted.</exception>
    public static ActorClaimValue? GetActor(this IEnumerable<Claim> claims)
    {
        ArgumentNullException.ThrowIfNull(claims);

        // A missing, empty or whitespace-only value means there is no actor, not an error.
        string? actorClaimValue = claims.FirstOrDefault(c => c.Type == JwtClaimTypes.Actor)?.Value;
        if (string.IsNullOrWhiteSpace(actorClaimValue))
        {
            return null;
        }

        JsonObject actorClaimObj;
        try
        {
            // The cast sits inside the try so that valid JSON that is not an object, such as an
            // array, is also reported as SecurityTokenException.
            actorClaimObj = (JsonObject)JsonNode.Parse(actorClaimValue)!;
        }
        catch (Exception ex)
        {
            throw new SecurityTokenException($"Invalid actor claim value '{actorClaimValue}' in claims principal.", ex);
        }

        // Only the outermost actor object is read here, and nested "act" objects are ignored;
        // GetActorChain returns the full chain.
        string clientId, clientSubject;
        ActorClaimValueUsage usage;
        try
        {
            clientId = actorClaimObj[JwtClaimTypes.ClientId]!.GetValue<string>();
            clientSubject = actorClaimObj[IdentityServerClaimTypes.ClientSubject]!.GetValue<string>();
            usage = GetActorClaimValueUsage(actorClaimObj);
        }
        catch (Exception ex) when (ex is not SecurityTokenException)
        {
            throw new SecurityTokenException($"Invalid actor claim value '{actorClaimValue}' in claims principal.", ex);
        }

        return new ActorClaimValue
        {
            ClientId = clientId,
            ClientSubject = clientSubject,
            Usage = usage,
        };
    }

    /// <summary>
    ///     Gets the final actor in the actor chain from a <see cref="ClaimsPrincipal" />. The final actor in the actor chain
    ///     is the <see cref="ActorClaimValueUsage.Authorization" /> actor. Returns null if the "actor" or "act" claim is not
    ///     found.
    /// </summary>
    /// <param name="claimsPrincipal">Claims to get actor from.</param>
    /// <returns>Actor.</returns>
    /// <exception cref="SecurityTokenException">Claim is incorrectly formatted.</exception>
    public static ActorClaimValue? GetAuthorizationActor(this ClaimsPrincipal claimsPrincipal)
    {
        ArgumentNullException.ThrowIfNull(claimsPrincipal);

        return claimsPrincipal.Claims.GetAuthorizationActor();
    }

    /// <summary>
    ///     Gets the final actor in the actor chain from <see cref="Claim" />s. The final actor in the actor chain
    ///     is the <see cref="ActorClaimValueUsage.Authorization" /> actor. Returns null if the "actor" or "act" claim is not
    ///     found.
    /// </summary>
    /// <param name="claims">Claims to get actor from.</param>
    /// <returns>Actor.</returns>
    /// <exception cref="SecurityTokenException">Claim is incorrectly formatted.</exception>
    public static ActorClaimValue? GetAuthorizationActor(this IEnumerable<Claim> claims)
    {
        ArgumentNullException.ThrowIfNull(claims);

        // This is null only when there is no actor claim; a malformed claim throws instead.
        IReadOnlyCollection<ActorClaimValue>? actorChain = claims.GetActorChain();
        if (actorChain is null)
        {
            return null;
        }

        return actorChain.GetAuthorizationActor();
    }

    /// <summary>
    ///     Gets the final actor in the actor chain from an actor chain. The final actor in the actor chain
    ///     is the <see cref="ActorClaimValueUsage.Authorization" /> actor. Returns null if no actors meet the condition
    ///     are present.
    /// </summary>
    /// <param name="chain">Actor chain to get actor from.</param>
    /// <returns>Actor.</returns>
    public static ActorClaimValue? GetAuthorizationActor(this IEnumerable<ActorClaimValue> chain)
    {
        ArgumentNullException.ThrowIfNull(chain);

        // Chains from GetActorChain are ordered innermost first, so the last delegation actor is
        // the outermost one. Example: A (delegation) wrapping B (impersonation) wrapping C
        // (delegation) gives the chain C, B, A and returns A.
        return chain.LastOrDefault(a => a.Usage == ActorClaimValueUsage.Authorization);
    }

    /// <summary>
    ///     Gets actor chain from a <see cref="ClaimsPrincipal" />.
    /// </summary>
    /// <param name="claimsPrincipal">Claims to get actor from.</param>
    /// <returns>Actor chain.</returns>
    /// <exception cref="SecurityTokenException">Claim is incorrectly formatted.</exception>
    public static IReadOnlyCollection<ActorClaimValue>? GetActorChain(this ClaimsPrincipal claimsPrincipal)
    {
        ArgumentNullException.ThrowIfNull(claimsPrincipal);

        return claimsPrincipal.Claims.GetActorChain();
    }

    /// <summary>
    ///     Gets actor chain from <see cref="Claim" />s.
    /// </summary>
    /// <param name="claims">Claims to get actor from.</param>
    /// <returns>Actor chain.</returns>
    /// <exception cref="SecurityTokenException">Claim is incorrectly formatted.</exception>
    public static IReadOnlyCollection<ActorClaimValue>? GetActorChain(this IEnumerable<Claim> claims)
    {
        ArgumentNullException.ThrowIfNull(claims);

        string? actorClaimValue = claims.FirstOrDefault(c => c.Type == JwtClaimTypes.Actor)?.Value;

        static string GetActorChainClientIdsAsCommaSeparatedString(IReadOnlyCollection<ActorClaimValue> chain)
        {
            // The parameter type makes this the LINQ Reverse, which does not reorder the list
            // being built. It runs before the final reversal, so actors read outermost first are
            // listed innermost first: parsing A and then B prints "B,A".
            return string.Join(',', chain.Reverse().Select(i => i.ClientId));
        }

        if (string.IsNullOrWhiteSpace(actorClaimValue))
        {
            return null;
        }

        JsonNode? actorClaimValueNode;
        try
        {
            // A literal JSON null parses to null, which skips the loop and returns an empty chain
            // rather than null.
            actorClaimValueNode = JsonNode.Parse(actorClaimValue);
        }
        catch (Exception ex)
        {
            throw new SecurityTokenException($"'{JwtClaimTypes.Actor}' claim value could not be parsed as a JSON node. See {nameof(Exception.InnerException)} for more details.", ex);
        }

        var chain = new List<ActorClaimValue>();

        // The loop walks nested "act" objects from the outermost inward. Every level needs string
        // values for client_id, client_sub and the token exchange type, and the first failure
        // throws with the client ids gathered so far.
        while (actorClaimValueNode is not null)
        {
            if (actorClaimValueNode is not JsonObject actorClaimObj)
            {
                throw new SecurityTokenException(
                    $"'{JwtClaimTypes.Actor}' claim value could not be parsed as a JSON object. Current actors: [{GetActorChainClientIdsAsCommaSeparatedString(chain)}]");
            }

            if (actorClaimObj[JwtClaimTypes.ClientId] is not JsonValue clientIdJsonValue ||
                !clientIdJsonValue.TryGetValue(out string? clientId))
            {
                throw new SecurityTokenException($"Failed to determine client id from '{JwtClaimTypes.Actor}' claim. Current actors: [{GetActorChainClientIdsAsCommaSeparatedString(chain)}]");
            }

            if (actorClaimObj[IdentityServerClaimTypes.ClientSubject] is not JsonValue clientSubJsonValue ||
                !clientSubJsonValue.TryGetValue(out string? clientSub))
            {
                throw new SecurityTokenException($"Failed to determine client subject from '{JwtClaimTypes.Actor}' claim. Current actors: [{GetActorChainClientIdsAsCommaSeparatedString(chain)}]");
            }

            // Checking the type here guarantees that GetActorClaimValueUsage reads a string; an
            // unsupported value still throws there.
            if (actorClaimObj[IdentityServerClaimTypes.TokenExchangeTokenType] is not JsonValue tokenExchangeTokenTypeJsonValue
                || !tokenExchangeTokenTypeJsonValue.TryGetValue(out string? tokenExchangeTokenType))
            {
                throw new SecurityTokenException(
                    $"Failed to determine token exchange type from '{IdentityServerClaimTypes.TokenExchangeTokenType}' claim. Current actors: [{GetActorChainClientIdsAsCommaSeparatedString(chain)}].");
            }

            chain.Add(
                new ActorClaimValue
                {
                    ClientId = clientId,
                    ClientSubject = clientSub,
                    Usage = GetActorClaimValueUsage(actorClaimObj),
                });

            // A missing or null "act" property ends the walk.
            actorClaimValueNode = actorClaimObj["act"];
        }

        // The chain is reversed so the innermost actor comes first and the outermost last;
        // GetAuthorizationActor depends on this order.
        chain.Reverse();

        return chain;
    }

    /// <summary>
    ///     Gets the "ver" claim value from a <see cref="ClaimsPrincipal" />. Returns '1.0' if missing or invalid.
    /// </summary>
    /// <param name="claimsPrincipal"><see cref="ClaimsPrincipal" /> to get version from.</param>
    /// <returns>Token model version.</returns>
    public static Version GetVersion(this ClaimsPrincipal claimsPrincipal)
    {
        ArgumentNullException.ThrowIfNull(claimsPrincipal);

        return claimsPrincipal.Claims.GetVersion();
    }

    /// <summary>
    ///     Gets the "ver" claim value from <see cref="Claim" />s. Returns '1.0' if missing or invalid.
    /// </summary>
    /// <param name="claims">Claims to get version from.</param>
    /// <returns>Token model version.</returns>
    public static Version GetVersion(this IEnumerable<Claim> claims)
    {
        ArgumentNullException.ThrowIfNull(claims);
        // A missing, blank or unparsable "ver" yields 1.0. Version.TryParse needs at least
        // major.minor, so "2" also yields 1.0, while "2.0" yields 2.0.
        var unavailableTokenVersion = new Version(1, 0);

        // Unlike the other lookups, the claim type is matched case-insensitively here.
        string? versionClaimValue = claims.FirstOrDefault(c => c.Type.Equals(IdentityServerClaimTypes.TokenVersion, StringComparison.OrdinalIgnoreCase))?.Value;
        if (string.IsNullOrWhiteSpace(versionClaimValue))
        {
            return unavailableTokenVersion;
        }

        if (!Version.TryParse(versionClaimValue, out Version? versionNumber))
        {
            return unavailableTokenVersion;
        }

        return versionNumber;
    }

    internal static string? TryGetV1Subject(this ClaimsPrincipal claimsPrincipal)
    {
        ArgumentNullException.ThrowIfNull(claimsPrincipal);

        return claimsPrincipal.Claims.TryGetV1Subject();
    }

    internal static string? TryGetV1Subject(this IEnumerable<Claim> claims)
    {
        ArgumentNullException.ThrowIfNull(claims);

        // The claims are materialized once because up to three lookups follow, so a lazy source is
        // not enumerated repeatedly.
        Claim[] normalizedClaims = claims as Claim[] ?? claims.ToArray();

        // The order is "sub", then the URI-named client sub claim (not the plain "client_sub" type
        // used by GetUserId), then preferred_username. Values are returned raw, without Guid
        // parsing.
        Claim? sub = normalizedClaims.FirstOrDefault(c => c.Type == JwtClaimTypes.Subject);
        if (sub is not null)
        {
            return sub.Value;
        }

        Claim? clientSub = normalizedClaims.FirstOrDefault(c => c.Type == "https://privifen.com/client_sub");
        if (clientSub is not null)
        {
            return clientSub.Value;
        }

        Claim? preferredUsername = normalizedClaims.FirstOrDefault(c => c.Type == JwtClaimTypes.PreferredUserName);
        if (preferredUsername is not null)
        {
            return preferredUsername.Value;
        }

        return null;
    }

    internal static void SetClaim(this ICollection<Claim> claims, Claim newClaim)
    {
        ArgumentNullException.ThrowIfNull(claims);
        ArgumentNullException.ThrowIfNull(newClaim);

        // Only the first claim of the same type is replaced, and further duplicates stay. The new
        // claim goes at the end, so the collection's order changes.
        Claim? existingClaim = claims.FirstOrDefault(c => c.Type == newClaim.Type);
        if (existingClaim is not null)
        {
            claims.Remove(existingClaim);
        }

        claims.Add(newClaim);
    }

    internal static void SetClaims(this ICollection<Claim> claims, IEnumerable<Claim> newClaims)
    {
        ArgumentNullException.ThrowIfNull(claims);
        ArgumentNullException.ThrowIfNull(newClaims);

        // Claims are applied in order, so a later claim in newClaims replaces an earlier one of
        // the same type.
        foreach (Claim newClaim in newClaims)
        {
            claims.SetClaim(newClaim);
        }
    }

    private static ActorClaimValueUsage GetActorClaimValueUsage(JsonObject actorClaimObj)
    {
        // Impersonation marks the actor as informational and delegation marks it as authorizing;
        // any other value throws. The null-forgiving read expects the property to exist.
        string tokenExchangeTokenTypeId = actorClaimObj[IdentityServerClaimTypes.TokenExchangeTokenType]!.GetValue<string>();
        if (tokenExchangeTokenTypeId == TokenExchangeTokenTypeIdentifier.ImpersonationAccessToken.Identifier)
        {
            return ActorClaimValueUsage.Informational;
        }

        if (tokenExchangeTokenTypeId == TokenExchangeTokenTypeIdentifier.DelegationAccessToken.Identifier)
        {
            return ActorClaimValueUsage.Authorization;
        }

        throw new SecurityTokenException(
            $"Unsupported '{IdentityServerClaimTypes.TokenExchangeTokenType}' in actor claim value. Actor object '{actorClaimObj}'.");
    }
}
