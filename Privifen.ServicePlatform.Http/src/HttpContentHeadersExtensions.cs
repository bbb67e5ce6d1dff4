using System;
using System.Net.Http.Headers;
using Privifen.ServicePlatform.Http.Internal;

namespace Privifen.ServicePlatform.Http;

public static class HttpContentHeadersExtensions
{
    /// <summary>Sets the Media resource unique identifier header if specified, removes the X-Fusion-Id header if not specified.</summary>
    public static void SetFusionIdHeader(this HttpContentHeaders headers, Guid? id)
    {
        headers.ThrowIfNull(nameof(headers));
        // A null Guid clears the header; otherwise the Guid goes out in its hyphenated
        // 36-character form.
        SetFusionIdHeader(headers, id?.ToString());
    }

    /// <summary>Sets the Media resource unique identifier header if specified, removes the X-Fusion-Id header if not specified.</summary>
    public static void SetFusionIdHeader(this HttpContentHeaders headers, string id)
    {
        headers.ThrowIfNull(nameof(headers));
        // Removing first makes each call replace the value instead of adding a second one. A null,
        // empty or whitespace id leaves the header absent.
        headers.Remove("X-Fusion-Id");
        if (!string.IsNullOrWhiteSpace(id))
        {
            headers.Add("X-Fusion-Id", id);
        }
    }

    /// <summary>Sets Slug header to a percent-encoded URI component from the specified title.</summary>
    public static void SetFusionTitleHeader(this HttpContentHeaders headers, string title)
    {
        headers.ThrowIfNull(nameof(headers));
        headers.Remove("Slug");
        if (!string.IsNullOrWhiteSpace(title))
        {
            headers.Add("Slug", SlugHeaderValueUtf8Encoder.Encode(title));
        }
    }
}
