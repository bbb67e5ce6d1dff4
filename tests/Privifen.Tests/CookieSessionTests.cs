using System.Net.Http.Json;
using System.Security.Claims;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.TestHost;
using Privifen.Identity.Authentication.ClaimsExtensions.Fusion.Extensions;
using Privifen.Identity.Authentication.Extensions;
using Privifen.Identity.Authentication.Models;

namespace Privifen.Tests;

/// <summary>
/// Cookie sessions of Identity.Authentication at the identity stand-in: a version 1 session upgraded, and the user's
/// claims extended by a caller's extender and from the Fusion stand-in.
/// </summary>
[Collection(IdentityStandInCollection.Name)]
public class CookieSessionTests(IdentityStandInFixture standIn)
{
    /// <summary>
    /// RequireAuthorization serves this endpoint to a signed-in session, so the claims listed are
    /// those behind the browser's cookie.
    /// </summary>
    private static void MapClaims(WebApplication app)
        => app.MapGet("/claims", (ClaimsPrincipal user) => user.Claims.Select(c => $"{c.Type}={c.Value}")).RequireAuthorization();

    private static async Task<string[]> ClaimsAsync(IdentityBrowser browser)
        => (await (await browser.SendAsync(HttpMethod.Get, "/claims")).Content.ReadFromJsonAsync<string[]>())!;

    [Fact]
    public async Task A_version_1_session_is_upgraded_by_exchange_and_its_refresh_token_revoked()
    {
        await using var app = await standIn.StartCookieAppAsync(MapClaims);
        var browser = new IdentityBrowser(app.GetTestClient());
        // Removing ver makes the signed-in session a version 1 session; the refresh token returned
        // belongs to it and must be revoked after the upgrade.
        string v1RefreshToken = await standIn.SignInAsync(browser, user => user.Remove("ver"));

        var claims = await ClaimsAsync(browser);

        Assert.Contains("ver=2.0", claims);
        Assert.False(standIn.Store.RefreshTokens.ContainsKey(v1RefreshToken));
    }

    private sealed class GreetingExtender : IClaimsExtender
    {
        public Task ExtendAsync(ClaimsExtensionContext context)
        {
            // context.Current holds the user's existing claims; Single throws unless there is
            // exactly one name claim.
            context.ExtendedClaims.Add(new Claim("greeting", $"Hello, {context.Current!.Single(c => c.Type == "name").Value}"));
            // A competing name claim; the test expects it to be ignored, so the user keeps exactly
            // one name.
            context.ExtendedClaims.Add(new Claim("name", "Someone else"));
            return Task.CompletedTask;
        }
    }

    [Fact]
    public async Task A_callers_claims_extender_adds_its_claims_and_replaces_none()
    {
        await using var app = await standIn.StartCookieAppAsync(MapClaims, a => a.AddClaimsExtensions<GreetingExtender>());
        var browser = new IdentityBrowser(app.GetTestClient());
        await standIn.SignInAsync(browser);

        var claims = await ClaimsAsync(browser);

        Assert.Contains("greeting=Hello, Stand-in User", claims);
        Assert.Equal("name=Stand-in User", Assert.Single(claims, c => c.StartsWith("name=")));
    }

    [Fact]
    public async Task Fusion_claims_extension_adds_the_fusion_users_name_organisation_and_groups()
    {
        await using var app = await standIn.StartCookieAppAsync(MapClaims, a => a.AddFusionUserClaimsExtensions());
        var browser = new IdentityBrowser(app.GetTestClient());
        await standIn.SignInAsync(browser);

        var claims = await ClaimsAsync(browser);

        // Only the claim types the Fusion extension adds are kept and sorted, so other claims and
        // their order don't matter; each group gives its own user_group_id claim.
        Assert.Equal(
            ["first_name=Stand-in", "home_org_id=ae76bda9-dce7-4045-8bfe-7f3fc35a6aa2", "home_org_name=Stand-in Organisation", "last_name=User",
             "user_group_id=bb1dfc07-134d-41d9-a52f-159016c940b5", "user_group_id=f1aa6135-9cb0-4e99-aa02-6be52decefc4", "username=standin.user"],
            claims.Where(c => c.Split('=')[0] is "username" or "first_name" or "last_name" or "home_org_id" or "home_org_name" or "user_group_id").Order());
    }
}
