using System;
using System.Net.Http.Headers;
using Privifen.ServicePlatform.Http.Internal;

namespace Privifen.ServicePlatform.Http;

public static class HttpRequestHeadersExtensions
{
    /// <summary>Sets the request headers's unique organization context identifier header if specified, removes the 
    /// X-Fusion-Org header if not specified.</summary>
    public static void SetFusionOrganizationContext(this HttpRequestHeaders headers, Guid? organizationId)
    {
        headers.ThrowIfNull(nameof(headers));
        // A null organisation id clears the header rather than sending an empty value.
        SetFusionOrganizationContext(headers, organizationId?.ToString());
    }

    /// <summary>Sets the request headers's unique organization context identifier header if specified, removes the 
    /// X-Fusion-Org header if not specified.</summary>
    public static void SetFusionOrganizationContext(this HttpRequestHeaders headers, string organizationId)
    {
        headers.ThrowIfNull(nameof(headers));
        // Removing before adding keeps at most one X-Fusion-Org value; a whitespace-only id just
        // clears it.
        headers.Remove("X-Fusion-Org");
        if (!string.IsNullOrWhiteSpace(organizationId))
        {
            headers.Add("X-Fusion-Org", organizationId);
        }
    }
}
