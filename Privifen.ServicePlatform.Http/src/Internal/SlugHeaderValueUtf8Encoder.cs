using System.Text;

namespace Privifen.ServicePlatform.Http.Internal;

/// <summary>
/// Encodes a "Slug" header value using a
/// UTF-8 encoding as described in section 5.3 of
/// <see href="https://datatracker.ietf.org/doc/html/rfc2047/#section-5.3">RFC 2047: MIME (Multipurpose Internet Mail Extensions) Part Three:
/// Message Header Extensions for Non-ASCII Text</see>.
/// </summary>
/// <remarks>
/// Slug header values may contain UTF-8 characters.
/// However, HTTP version 1.1 and earlier only allows US-ASCII
/// in headers (according to the RFC 7230 standard).
/// A solution to this problem is to UTF-8 encode
/// the Slug header value into a string with base64.
/// The intended target should be able to decode the UTF-8 encoded
/// string and get the original string with UTF-8 characters.
/// </remarks>
internal static class SlugHeaderValueUtf8Encoder
{
    /// <summary>
    /// Encodes a "Slug" header by UTF-8 base64 encoding the specified <paramref name="headerValue"/>.
    /// </summary>
    /// <param name="headerValue">The header value to UTF-8 base64 encode.</param>
    /// <returns>
    /// The <paramref name="headerValue"/> as a UTF-8 base64 encoded word.
    /// </returns>
    public static string Encode(string? headerValue)
    {
        // Blank values throw, so the encoded word never wraps empty text, and the ! on the next
        // line relies on this check.
        ArgumentExceptionExtensions.ThrowIfNullOrWhiteSpace(headerValue, nameof(headerValue));

        // Non-ASCII characters take several bytes; for example, "é" becomes the two bytes C3 A9.
        byte[] utf8Bytes = Encoding.UTF8.GetBytes(headerValue!);
        string utf8Base64Encoded = Convert.ToBase64String(utf8Bytes);

        // RFC 2047 encoded-word form: charset, "b" for base64, then the payload. For example, "é"
        // gives "=?utf-8?b?w6k=?=", which is pure ASCII.
        return $"=?utf-8?b?{utf8Base64Encoded}?=";
    }
}
