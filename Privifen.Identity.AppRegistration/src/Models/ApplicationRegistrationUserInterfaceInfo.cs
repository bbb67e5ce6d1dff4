/*
 * UI registration settings whose defaults already pass the validator: a login path, one redirect
 * path and one post-logout path, with the sets compared ordinally ignoring case.
 */
using System;
using System.Collections.Generic;

namespace Privifen.Identity.AppRegistration.Models;

public class ApplicationRegistrationUserInterfaceInfo
{
    public ApplicationVisibility ApplicationVisibility { get; set; }

    public string? InitiateLoginPath { get; set; } = "login";

    public HashSet<string> RedirectPaths { get; set; } = new(StringComparer.OrdinalIgnoreCase)
    {
        "signin-oidc"
    };

    public HashSet<string> PostLogoutRedirectPaths { get; set; } = new(StringComparer.OrdinalIgnoreCase)
    {
        "signout-callback-oidc"
    };

    public string FrontChannelLogoutPath { get; set; } = "signout-oidc";
}
