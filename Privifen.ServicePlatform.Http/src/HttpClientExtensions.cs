using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Privifen.ServicePlatform.Http.Internal;

namespace Privifen.ServicePlatform.Http;

/// <summary>
/// DELETE and OPTIONS helpers, each in Guid, string and Uri forms. The Guid forms build a relative
/// "{id}.atom" path, so they need an HttpClient with a BaseAddress.
/// </summary>
public static class HttpClientExtensions
{
    /// <summary>Replacement for HttpClient.GetAsync that gets response headers only without throwing.</summary>
    internal static async Task<HttpResponseMessage> SendWithResponseHeadersReadAsync(this HttpClient httpClient, HttpRequestMessage request, bool throwIfNotFound, CancellationToken cancellationToken)
    {
        httpClient.ThrowIfNull(nameof(httpClient));
        request.ThrowIfNull(nameof(request));

        // ResponseHeadersRead returns once headers arrive, without buffering the body. Callers
        // here only read status and headers, and must dispose the response.
        var responseMessage = await httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
        // A 404 is handed back only when the caller allows it. Any other non-success status, and a
        // 404 otherwise, throws DetailedHttpRequestException with request and response details.
        if (!throwIfNotFound && responseMessage.StatusCode == HttpStatusCode.NotFound)
        {
            return responseMessage;
        }
        DetailedHttpRequestException.ThrowIfNonSuccess(responseMessage);
        return responseMessage;
    }

    /// <summary>Sends an HTTP DELETE request to delete an object or collection identified by its Guid entry identifier; if not found, this
    /// method returns successfully and no exception is thrown.</summary>
    /// <param name="httpClient">The HTTP client</param>
    /// <param name="entryId">The entry's identifier used to calculate the entry's URI.</param>
    /// <param name="cancellationToken">Optional cancellation token.</param>
    /// <exception cref="ArgumentException">Thrown if the specified entryId is empty.</exception>
    public static Task DeleteEntryPossiblyMissingAsync(this HttpClient httpClient, Guid entryId, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull(nameof(httpClient));
        entryId.ThrowIfEmptyGuid(nameof(entryId));
        // The Guid formats as 36 hex-and-hyphen characters, e.g.
        // 0f8fad5b-d9cb-469f-a165-70867728950e.atom, resolved against the client's BaseAddress.
        return httpClient.DeleteEntryPossiblyMissingAsync($"{entryId}.atom", cancellationToken);
    }

    /// <summary>Sends an HTTP DELETE request to delete an object identified by its entry URI; if not found, this
    /// method returns successfully and no exception is thrown.</summary>
    /// <param name="httpClient">The HTTP client</param>
    /// <param name="entryUri">The entry's URI</param>
    /// <param name="cancellationToken">Optional cancellation token.</param>
    /// <exception cref="ArgumentNullException">Thrown if the specified entryUri is null.</exception>
    public static async Task DeleteEntryPossiblyMissingAsync(this HttpClient httpClient, string entryUri, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull(nameof(httpClient));
        entryUri.ThrowIfNullOrWhiteSpace(nameof(entryUri));

        // A string URI may be relative or absolute; a relative one is resolved against BaseAddress
        // when sent.
        using var requestMessage = new HttpRequestMessage(HttpMethod.Delete, entryUri);
        // The response body is never read, only disposed when the method ends, so a 404 completes
        // normally.
        using var _ = await httpClient.SendWithResponseHeadersReadAsync(requestMessage, throwIfNotFound: false, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>Sends an HTTP DELETE request to delete an object identified by its entry URI; if not found, this
    /// method returns successfully and no exception is thrown.</summary>
    /// <param name="httpClient">The HTTP client</param>
    /// <param name="entryUri">The entry's URI</param>
    /// <param name="cancellationToken">Optional cancellation token.</param>
    /// <exception cref="ArgumentNullException">Thrown if the specified entryUri is null.</exception>
    public static async Task DeleteEntryPossiblyMissingAsync(this HttpClient httpClient, Uri entryUri, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull(nameof(httpClient));
        entryUri.ThrowIfNull(nameof(entryUri));

        // Same behaviour as the string overload: a missing entry completes normally.
        using var requestMessage = new HttpRequestMessage(HttpMethod.Delete, entryUri);
        using var _ = await httpClient.SendWithResponseHeadersReadAsync(requestMessage, throwIfNotFound: false, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>Sends an HTTP DELETE request to delete an object or collection identified by its Guid entry identifier.
    /// If the specified object or all objects in the specified collection are not found, this method throws a <see cref="DetailedHttpRequestException"/>.</summary>
    /// <param name="httpClient">The HTTP client</param>
    /// <param name="entryId">The entry's identifier used to calculate the entry's URI.</param>
    /// <param name="cancellationToken">Optional cancellation token.</param>
    /// <exception cref="ArgumentException">Thrown if the specified entryId is empty.</exception>
    public static Task DeleteEntryAsync(this HttpClient httpClient, Guid entryId, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull(nameof(httpClient));
        entryId.ThrowIfEmptyGuid(nameof(entryId));
        // Same path shape as the PossiblyMissing Guid overload; only the 404 handling differs.
        return httpClient.DeleteEntryAsync($"{entryId}.atom", cancellationToken);
    }

    /// <summary>Sends an HTTP DELETE request to delete an object or collection identified by its entry URI.
    /// If the specified object or all objects in the specified collection are not found, this method throws a <see cref="DetailedHttpRequestException"/>.</summary>
    /// <param name="httpClient">The HTTP client</param>
    /// <param name="entryUri">The entry's URI</param>
    /// <param name="cancellationToken">Optional cancellation token.</param>
    /// <exception cref="ArgumentNullException">Thrown if the specified entryUri is null.</exception>
    public static async Task DeleteEntryAsync(this HttpClient httpClient, string entryUri, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull(nameof(httpClient));
        entryUri.ThrowIfNullOrWhiteSpace(nameof(entryUri));

        using var requestMessage = new HttpRequestMessage(HttpMethod.Delete, entryUri);
        // A 404 throws here, unlike in the PossiblyMissing overloads.
        using var _ = await httpClient.SendWithResponseHeadersReadAsync(requestMessage, throwIfNotFound: true, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>Sends an HTTP DELETE request to delete an object or collection identified by its entry URI.
    /// If the specified object or all objects in the specified collection are not found, this method throws a <see cref="DetailedHttpRequestException"/>.</summary>
    /// <param name="httpClient">The HTTP client</param>
    /// <param name="entryUri">The entry's URI</param>
    /// <param name="cancellationToken">Optional cancellation token.</param>
    /// <exception cref="ArgumentNullException">Thrown if the specified entryUri is null.</exception>
    public static async Task DeleteEntryAsync(this HttpClient httpClient, Uri entryUri, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull(nameof(httpClient));
        entryUri.ThrowIfNull(nameof(entryUri));

        using var requestMessage = new HttpRequestMessage(HttpMethod.Delete, entryUri);
        using var _ = await httpClient.SendWithResponseHeadersReadAsync(requestMessage, throwIfNotFound: true, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>Gets the available HTTP methods for the object or collection identified by its Guid entry identifier; if not found, this
    /// method returns an empty collection.</summary>
    /// <param name="httpClient">The HTTP client</param>
    /// <param name="entryId">The entry's identifier used to calculate the entry's URI.</param>
    /// <param name="cancellationToken">Optional cancellation token.</param>
    /// <exception cref="ArgumentNullException">Thrown if the specified entryId is empty.</exception>
    public static Task<IReadOnlyCollection<string>> GetAllowedHttpMethodsPossiblyMissingAsync(this HttpClient httpClient, Guid entryId, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull(nameof(httpClient));
        entryId.ThrowIfEmptyGuid(nameof(entryId));
        // Delegates to the string overload, so a 404 yields an empty collection.
        return httpClient.GetAllowedHttpMethodsPossiblyMissingAsync($"{entryId}.atom", cancellationToken);
    }

    /// <summary>Gets the available HTTP methods for the object or collection identified by its entry URI; if not found, this
    /// method returns an empty collection.</summary>
    /// <param name="httpClient">The HTTP client</param>
    /// <param name="requestUri">The entry's URI</param>
    /// <param name="cancellationToken">Optional cancellation token.</param>
    /// <exception cref="ArgumentNullException">Thrown if the specified requestUri is null.</exception>
    public static async Task<IReadOnlyCollection<string>> GetAllowedHttpMethodsPossiblyMissingAsync(this HttpClient httpClient, string requestUri, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull(nameof(httpClient));
        requestUri.ThrowIfNullOrWhiteSpace(nameof(requestUri));

        using var requestMessage = new HttpRequestMessage(HttpMethod.Options, requestUri);
        // Disposed only after Allow is copied out; ToArray makes a copy that outlives the
        // response.
        using var responseMessage = await httpClient.SendWithResponseHeadersReadAsync(requestMessage, throwIfNotFound: false, cancellationToken).ConfigureAwait(false);
        // A non-success status here can only be 404, since others threw. Allow is read from
        // content headers because System.Net.Http classifies it as one. A response without Allow
        // gives an empty array.
        return responseMessage.IsSuccessStatusCode ? responseMessage.Content.Headers.Allow.ToArray() : Array.Empty<string>();
    }

    /// <summary>Gets the available HTTP methods for the object or collection identified by its entry URI; if not found, this
    /// method returns an empty collection.</summary>
    /// <param name="httpClient">The HTTP client</param>
    /// <param name="requestUri">The entry's URI</param>
    /// <param name="cancellationToken">Optional cancellation token.</param>
    /// <exception cref="ArgumentNullException">Thrown if the specified requestUri is null.</exception>
    public static async Task<IReadOnlyCollection<string>> GetAllowedHttpMethodsPossiblyMissingAsync(this HttpClient httpClient, Uri requestUri, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull(nameof(httpClient));
        requestUri.ThrowIfNull(nameof(requestUri));

        using var requestMessage = new HttpRequestMessage(HttpMethod.Options, requestUri);
        using var responseMessage = await httpClient.SendWithResponseHeadersReadAsync(requestMessage, throwIfNotFound: false, cancellationToken).ConfigureAwait(false);
        // Same as the string overload: a 404 gives an empty array, and other failures throw.
        return responseMessage.IsSuccessStatusCode ? responseMessage.Content.Headers.Allow.ToArray() : Array.Empty<string>();
    }

    /// <summary>Gets the available HTTP methods for the object or collection identified by its Guid entry identifier. If the specified
    /// object or all objects in the specified collection are not found, this method throws a <see cref="DetailedHttpRequestException"/>.</summary>
    /// <param name="httpClient">The HTTP client</param>
    /// <param name="entryId">The entry's identifier used to calculate the entry's URI.</param>
    /// <param name="cancellationToken">Optional cancellation token.</param>
    /// <exception cref="ArgumentException">Thrown if the specified entryId is empty.</exception>
    public static Task<IReadOnlyCollection<string>> GetAllowedHttpMethodsAsync(this HttpClient httpClient, Guid entryId, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull(nameof(httpClient));
        entryId.ThrowIfEmptyGuid(nameof(entryId));
        return httpClient.GetAllowedHttpMethodsAsync($"{entryId}.atom", cancellationToken);
    }

    /// <summary>Gets the available HTTP methods for the object or collection identified by its entry URI. If the specified
    /// object or all objects in the specified collection are not found, this method throws a <see cref="DetailedHttpRequestException"/>.</summary>
    /// <param name="httpClient">The HTTP client</param>
    /// <param name="requestUri">The entry's URI</param>
    /// <param name="cancellationToken">Optional cancellation token.</param>
    /// <exception cref="ArgumentNullException">Thrown if the specified requestUri is null.</exception>
    public static async Task<IReadOnlyCollection<string>> GetAllowedHttpMethodsAsync(this HttpClient httpClient, string requestUri, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull(nameof(httpClient));
        requestUri.ThrowIfNullOrWhiteSpace(nameof(requestUri));

        using var requestMessage = new HttpRequestMessage(HttpMethod.Options, requestUri);
        using var responseMessage = await httpClient.SendWithResponseHeadersReadAsync(requestMessage, throwIfNotFound: true, cancellationToken).ConfigureAwait(false);
        // Reached only on success. An empty array means the server sent no Allow header, not that
        // the entry is missing.
        return responseMessage.Content.Headers.Allow.ToArray();
    }

    /// <summary>Gets the available HTTP methods for the object or collection identified by its entry URI. If the specified
    /// object or all objects in the specified collection are not found, this method throws a <see cref="DetailedHttpRequestException"/>.</summary>
    /// <param name="httpClient">The HTTP client</param>
    /// <param name="requestUri">The entry's URI</param>
    /// <param name="cancellationToken">Optional cancellation token.</param>
    /// <exception cref="ArgumentNullException">Thrown if the specified requestUri is null.</exception>
    public static async Task<IReadOnlyCollection<string>> GetAllowedHttpMethodsAsync(this HttpClient httpClient, Uri requestUri, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull(nameof(httpClient));
        requestUri.ThrowIfNull(nameof(requestUri));

        using var requestMessage = new HttpRequestMessage(HttpMethod.Options, requestUri);
        using var responseMessage = await httpClient.SendWithResponseHeadersReadAsync(requestMessage, throwIfNotFound: true, cancellationToken).ConfigureAwait(false);
        // As above, every non-success status, 404 included, has already thrown.
        return responseMessage.Content.Headers.Allow.ToArray();
    }
}
