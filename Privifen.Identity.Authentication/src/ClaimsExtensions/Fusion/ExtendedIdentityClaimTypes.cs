/*
 * String claim type names for user profile and organization claims that sit alongside the standard
 * identity claim types.
 */
namespace Privifen.Identity.Authentication.ClaimsExtensions.Fusion;

public static class ExtendedIdentityClaimTypes
{
    public const string UserName = "username";
    public const string FirstName = "first_name";
    public const string LastName = "last_name";
    public const string HomeOrganizationId = "home_org_id";
    public const string HomeOrganizationName = "home_org_name";
    public const string UserGroupId = "user_group_id";
}
