using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace Privifen.ServicePlatform.Http;

/// <summary>A <see cref="HttpRequestException"/> subclass that includes the request and response header values.</summary>
public class DetailedHttpRequestException : HttpRequestException
{
    /// <summary>
    /// Matched case-insensitively, since HTTP header names are case-insensitive. Values of these
    /// headers are cut short before being written into the header strings.
    /// </summary>
    private static readonly HashSet<string> HideValueHeaders = new HashSet<string>(5, StringComparer.OrdinalIgnoreCase)
    {
        "Authorization",
        "Cookie",
        "Set-Cookie",
        "Content-Security-Policy",
        "Content-Security-Policy-Report-Only",
    };
    /// <summary>
    /// Number of leading characters kept from a hidden value; values this long or shorter are shown
    /// in full.
    /// </summary>
    private const int MinHideValueHeaderLength = 6;

    /// <summary>The HTTP method of the request, e.g. GET, POST, etc.</summary>
    public string RequestHttpMethod { get; }

    /// <summary>The URI of the request.</summary>
    public Uri RequestUri { get; }

    /// <summary>The HTTP headers of the request, some of which may have been redacted, and all of which were converted to a string via <code>ToString</code>.</summary>
    public string RequestHeadersString { get; }

    /// <summary>The HTTP reason phrase of the response.</summary>
    public string ResponseReasonPhrase { get; }

    /// <summary>The HTTP headers of the response, some of which may have been redacted, and all of which were converted to a string via <code>ToString</code>.</summary>
    public string ResponseHeadersString { get; }

    /// <summary>Constructs a detailed HTTP request exception from the associated response and status code.</summary>
    /// <param name="response">The associated <c>HttpResponseMessage</c>.</param>
    /// <param name="message">If specified, an optional replacement exception message.</param>
    public DetailedHttpRequestException(HttpResponseMessage response, string message = null)
        : base(message: message, inner: null, statusCode: response?.StatusCode)
    {
        // Every link may be null. A null response gives null properties and empty header strings
        // rather than a second exception.
        this.RequestHttpMethod = response?.RequestMessage?.Method?.Method;
        this.RequestUri = response?.RequestMessage?.RequestUri;
        this.RequestHeadersString = GetHeadersString(response?.RequestMessage?.Headers, response?.RequestMessage?.Content?.Headers);
        this.ResponseReasonPhrase = response?.ReasonPhrase;
        this.ResponseHeadersString = GetHeadersString(response?.Headers, response?.Content?.Headers);
    }

    /// <summary>Constructs a detailed HTTP request exception from the associated response, status code, and inner exception.</summary>
    /// <param name="response">The associated <c>HttpResponseMessage</c>.</param>
    /// <param name="inner">Any underlying inner exception.</param>
    /// <param name="message">If specified, an optional replacement exception message.</param>
    public DetailedHttpRequestException(HttpResponseMessage response, Exception inner, string message = null)
        : base(message: message, inner: inner, statusCode: response?.StatusCode)
    {
        this.RequestHttpMethod = response?.RequestMessage?.Method?.Method;
        this.RequestUri = response?.RequestMessage?.RequestUri;
        this.RequestHeadersString = GetHeadersString(response?.RequestMessage?.Headers, response?.RequestMessage?.Content?.Headers);
        this.ResponseReasonPhrase = response?.ReasonPhrase;
        this.ResponseHeadersString = GetHeadersString(response?.Headers, response?.Content?.Headers);
    }

    /// <summary>Throws a <see cref="DetailedHttpRequestException"/> from the specified <see cref="HttpResponseMessage"/> if it was not successful.</summary>
    /// <param name="response">The HTTP response to check.</param>
    public static void ThrowIfNonSuccess(HttpResponseMessage response)
    {
        if (response == null) throw new ArgumentNullException(nameof(response));

        if (!response.IsSuccessStatusCode)
        {
            // For example, a 404 with reason "Not Found" gives "Response status code does not
            // indicate success: 404 (Not Found)."
            string message = string.IsNullOrWhiteSpace(response.ReasonPhrase)
                ? $"Response status code does not indicate success: {(int)response.StatusCode}."
                : $"Response status code does not indicate success: {(int)response.StatusCode} ({response.ReasonPhrase}).";
            throw new DetailedHttpRequestException(response, message);
        }
    }

    private static string GetHeadersString(HttpHeaders headers, HttpContentHeaders contentHeaders)
    {
        // No headers on either side yields an empty string, not null.
        if ((headers == null || !headers.Any()) && (contentHeaders == null || !contentHeaders.Any()))
        {
            return string.Empty;
        }

        List<(string Key, string Value)> headerKeyValues = new List<(string, string)>();
        if (headers != null)
        {
            // A header with several values becomes one entry with its values joined by spaces.
            // Request or response headers come before content headers.
            headerKeyValues.AddRange(headers.Select(header => (Key: header.Key, Value: string.Join(" ", header.Value))));
        }

        if (contentHeaders != null)
        {
            headerKeyValues.AddRange(contentHeaders.Select(header => (Key: header.Key, Value: string.Join(" ", header.Value))));
        }

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < headerKeyValues.Count; ++i)
        {
            string delimiter = (i == 0 ? "" : ", ");
            string headerValue = headerKeyValues[i].Value;

            // hide long and sensitive headers' values
            if (HideValueHeaders.Contains(headerKeyValues[i].Key) && headerValue.Length > MinHideValueHeaderLength)
            {
                // For example, Authorization "Bearer abcdefghij" (17 chars) becomes
                // "Bearer[11-Chars-Hidden]". The length test is on the joined value, so several
                // Set-Cookie values are cut as one.
                headerValue = $"{headerValue.Substring(0, MinHideValueHeaderLength)}[{headerValue.Length - MinHideValueHeaderLength}-Chars-Hidden]";
            }

            // Output shape: "Name: value, Name2: value2".
            sb.Append($"{delimiter}{headerKeyValues[i].Key}: {headerValue}");
        }
        return sb.ToString();
    }
}
