/*
 * Stores authentication tickets in an IDistributedCache so that callers keep only the returned
 * key. StoreAsync builds that key from the prefix, the principal's sub claim and, when a session
 * claim type is set, that claim's value. It then hands off to RenewAsync, which serializes the
 * ticket and writes it with the ticket's expiry. RetrieveAsync and RemoveAsync take the same key
 * back, and a missing or empty entry retrieves as null.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace Privifen.Identity.Authentication.Internal;

internal class DistributedCacheTicketStore : ITicketStore
{
    private static readonly TicketSerializer TicketSerializer = TicketSerializer.Default;

    private readonly IDistributedCache cache;
    private readonly string keyPrefix;
    /// <summary>
    /// When this is null or whitespace, keys hold only the user identifier, so every store for the
    /// same user writes to one entry.
    /// </summary>
    private readonly string? sessionIdentifierClaimType;

    public DistributedCacheTicketStore(IDistributedCache cache, string keyPrefix = "AuthSession-", string? sessionIdentifierClaimType = "sid")
    {
        this.cache = cache ?? throw new ArgumentNullException(nameof(cache));
        this.keyPrefix = keyPrefix ?? throw new ArgumentNullException(nameof(keyPrefix));
        this.sessionIdentifierClaimType = sessionIdentifierClaimType;
    }

    public async Task<string> StoreAsync(AuthenticationTicket ticket)
    {
        var builder = new List<string>(new[] { this.keyPrefix });

        var userIdentifier = ticket.Principal.FindFirstValue(JwtRegisteredClaimNames.Sub);
        if (string.IsNullOrWhiteSpace(userIdentifier))
        {
            // The message lists the claim types the principal does hold, to show what was
            // available instead of sub.
            throw new SecurityTokenException($"Ticket principal does not contain a {JwtRegisteredClaimNames.Sub} claim. Claims: [{string.Join(", ",
                ticket.Principal.Claims.Select(c => c.Type))}]");
        }

        builder.Add(userIdentifier);

        if (!string.IsNullOrWhiteSpace(this.sessionIdentifierClaimType))
        {
            var sessionIdentifier = ticket.Principal.FindFirstValue(this.sessionIdentifierClaimType);
            if (string.IsNullOrWhiteSpace(sessionIdentifier))
            {
                throw new SecurityTokenException($"Ticket principal does not contain a {this.sessionIdentifierClaimType} claim. Claims: [{string.Join(", ",
                    ticket.Principal.Claims.Select(c => c.Type))}]");
            }

            builder.Add(sessionIdentifier);
        }

        // Example: with the default prefix "AuthSession-", sub "u1" and sid "s1", the key is
        // "AuthSession--u1-s1". The same user and session always map to the same key, so a repeat
        // store overwrites the entry.
        var cacheKey = string.Join('-', builder);
        await this.RenewAsync(cacheKey, ticket).ConfigureAwait(false);
        return cacheKey;
    }

    public async Task RenewAsync(string key, AuthenticationTicket ticket)
    {
        var options = new DistributedCacheEntryOptions();
        // Without ExpiresUtc, no expiration is set on the entry here.
        if (ticket.Properties.ExpiresUtc is { } expiresUtc)
            options.SetAbsoluteExpiration(expiresUtc);
        var val = TicketSerializer.Serialize(ticket);
        await this.cache.SetAsync(key, val, options).ConfigureAwait(false);
    }

    public async Task<AuthenticationTicket?> RetrieveAsync(string key)
    {
        var bytes = await this.cache.GetAsync(key).ConfigureAwait(false);
        // Null or zero-length data counts as not found and returns null instead of being
        // deserialized.
        return bytes is not { Length: > 0 } ? null : TicketSerializer.Deserialize(bytes);
    }

    public Task RemoveAsync(string key)
        => this.cache.RemoveAsync(key);
}
