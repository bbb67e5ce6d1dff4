/*
 * Claim action that adds one claim whose value is computed from the identity's existing claims
 * rather than read from the user data JSON. Run asks the resolver for a value and adds a claim
 * with the configured type, value type and issuer, skipping null, empty or whitespace values.
 */
using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Text.Json;

using Microsoft.AspNetCore.Authentication.OAuth.Claims;

namespace Privifen.Identity.Authentication.Internal.Claims
{
    internal class CustomClaimAction
        : ClaimAction
    {
        private readonly Func<IEnumerable<Claim>, string?> valueResolver;

        public CustomClaimAction(string claimType, string valueType, Func<IEnumerable<Claim>, string?> valueResolver)
            : base(claimType, valueType)
        {
            this.valueResolver = valueResolver ?? throw new ArgumentNullException(nameof(valueResolver));
        }

        public override void Run(JsonElement userData, ClaimsIdentity identity, string? issuer)
        {
            var value = this.valueResolver(identity.Claims);
            if (string.IsNullOrWhiteSpace(value))
            {
                return;
            }

            var claim = new Claim(this.ClaimType, value, this.ValueType, issuer);
            identity.AddClaim(claim);
        }
    }

}
