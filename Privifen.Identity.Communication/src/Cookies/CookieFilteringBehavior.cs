/*
 * Cookie handling modes; DisallowAll is zero, so it is the default.
 */
namespace Privifen.Identity.Communication.Cookies;

public enum CookieFilteringBehavior
{
    DisallowAll = 0,
    Filter,
    AllowAll,
}
