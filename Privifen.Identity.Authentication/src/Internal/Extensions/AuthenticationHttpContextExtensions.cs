/*
 * Classifies incoming requests by their headers. A request is AJAX through X-Requested-With, a
 * browser request through AJAX or a Mozilla-prefixed User-Agent, and a bearer request through the
 * Authorization scheme, which a shared helper parses.
 */
#nullable enable

using System;
using System.Linq;
using System.Net.Http.Headers;

using Microsoft.AspNetCore.Http;

namespace Privifen.Identity.Authentication.Internal.Extensions;

internal static class AuthenticationHttpContextExtensions
{
    public static bool IsBrowserRequest(this HttpContext httpContext)
    {
        ArgumentNullException.ThrowIfNull(httpContext);

        if (httpContext.IsAjaxRequest())
            return true;

        // Only the first User-Agent value is checked, and a missing header yields false.
        return httpContext.Request.Headers.UserAgent.FirstOrDefault()?.StartsWith("Mozilla") ?? false;
    }

    public static bool IsAjaxRequest(this HttpContext httpContext)
    {
        ArgumentNullException.ThrowIfNull(httpContext);

        return httpContext.Request.Headers.XRequestedWith.FirstOrDefault() == "XMLHttpRequest";
    }

    public static bool IsBearerRequest(this HttpContext httpContext)
    {
        ArgumentNullException.ThrowIfNull(httpContext);
        var authHeader = httpContext.GetRequestAuthenticationHeaderValue();

        if (authHeader is null) return false;

        // The == comparison is case-sensitive, so a scheme sent as "bearer" returns false.
        return authHeader.Scheme == "Bearer";
    }

    internal static AuthenticationHeaderValue? GetRequestAuthenticationHeaderValue(this HttpContext httpContext)
    {
        ArgumentNullException.ThrowIfNull(httpContext);
        // A missing or unparsable header makes TryParse fail, and null is returned.
        return AuthenticationHeaderValue.TryParse(httpContext.Request.Headers.Authorization.FirstOrDefault(), out var auth) ? auth : null;
    }
}
