using System.Net;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Privifen.ServicePlatform.Http.Internal;

namespace Privifen.ServicePlatform.Http;

/// <summary>Provides extensions on <see cref="HttpClient"/> and related types that deal with XML.</summary>
public static class HttpClientXmlExtensions
{
    /// <summary>Sends an HTTP request represented by the <paramref name="requestMessage"/>, where the response message is read as an <see cref="XDocument"/>.</summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> used to send the <paramref name="requestMessage"/>.</param>
    /// <param name="requestMessage">The <see cref="HttpRequestMessage"/> to send.</param>
    /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
    /// <returns>The response as an <see cref="XDocument"/>, or <see langword="null"/> if the response status code was 404 (Not Found).</returns>
    public static Task<XDocument?> SendFromXDocumentPossiblyMissingAsync(this HttpClient httpClient, HttpRequestMessage requestMessage, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull();
        requestMessage.ThrowIfNull();

        // False lets a 404 come back as a null result instead of an error.
        return SendFromXDocumentCoreAsync(httpClient, requestMessage, false, cancellationToken);
    }

    /// <summary>Sends an HTTP request represented by the <paramref name="requestMessage"/>, where the response message is read as an <see cref="XDocument"/>.</summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> used to send the <paramref name="requestMessage"/>.</param>
    /// <param name="requestMessage">The <see cref="HttpRequestMessage"/> to send.</param>
    /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
    /// <returns>The response as an <see cref="XDocument"/>.</returns>
    public static Task<XDocument> SendFromXDocumentAsync(this HttpClient httpClient, HttpRequestMessage requestMessage, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull();
        requestMessage.ThrowIfNull();

        // The null-forgiving operator holds only if the send helper does not hand back a 404
        // response when throwIfNotFound is true. The core method returns null explicitly only in
        // its 404 branch.
        return SendFromXDocumentCoreAsync(httpClient, requestMessage, true, cancellationToken)!;
    }

    private static async Task<XDocument?> SendFromXDocumentCoreAsync(HttpClient httpClient, HttpRequestMessage requestMessage, bool throwIfNotFound, CancellationToken cancellationToken)
    {
        // Linking lets either the caller's token or the deadline set below cancel the work.
        // Disposing the source at the end of the method removes its registration from the caller's
        // token.
        using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);

        // When the response is taken at headers, HttpClient.Timeout bounds only the send, so the
        // same span is armed here to bound the body read as well. Both phases share one budget
        // that starts before the send: with a 100 second timeout and 80 seconds spent waiting for
        // headers, the body read has 20 seconds left. Timeout.InfiniteTimeSpan passes through as
        // no deadline.
        cts.CancelAfter(httpClient.Timeout);

        using var response = await httpClient.SendWithResponseHeadersReadAsync(requestMessage, throwIfNotFound, cts.Token).ConfigureAwait(false);

        // With throwIfNotFound false, a 404 ends here as a null result and its body is never read.
        if (response.StatusCode == HttpStatusCode.NotFound)
            return null;

        // Only the body read sits inside this try, so a failure raised by the send above
        // propagates as the helper raised it. Once the linked token is cancelled, the filter
        // rewraps any exception, not only cancellation ones. A parse or I/O error that coincides
        // with the deadline is therefore reported as a TaskCanceledException, with the original
        // kept as InnerException. While the linked token is not cancelled, exceptions pass through
        // unchanged. If the caller cancelled and the timeout also fired, the caller's cancellation
        // message wins. With a Timeout of 100 seconds, the timeout message ends "Timeout of 100
        // seconds elapsing".
        try
        {
            // The read uses the linked token, so a body that stalls after the headers arrived is
            // cancelled at the deadline instead of waiting indefinitely.
            return await response.Content.ReadAsXDocumentAsync(cts.Token).ConfigureAwait(false);
        }
        catch (Exception ex) when (cts.Token.IsCancellationRequested)
        {
            // test explicitly against the original cancellation token rather than the cts token
            if (cancellationToken.IsCancellationRequested)
                throw new TaskCanceledException("The HTTP request was canceled due to cancellation of the passed-in CancellationToken.", ex);
            else
                throw new TaskCanceledException($"The HTTP request using {HttpCompletionOption.ResponseHeadersRead} was canceled due " +
                                                $"to the configured {nameof(HttpClient.Timeout)} of {httpClient.Timeout.TotalSeconds} seconds elapsing.", ex);
        }
    }

    /// <summary>Sends an HTTP DELETE request for the fusion entry atom document identified by its edit link.</summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> used to send the request.</param>
    /// <param name="entryXml">The <see cref="XDocument"/> containing the fusion entry atom document, which should contain an edit link whose <c>rel</c> attribute is set to <c>edit</c>.</param>
    /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
    /// <returns>A <see cref="Task"/> representing the operation.</returns>
    /// <exception cref="ArgumentException">The <see cref="HttpRequestMessage"/> cannot be created.</exception>
    /// <exception cref="HttpRequestException">The HTTP response indicate failure.</exception>
    /// <exception cref="JsonException">The response message body did not contain an error message as JSON.</exception>
    public static Task DeleteEntryPossiblyMissingAsync(this HttpClient httpClient, XDocument entryXml, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull();
        entryXml.ThrowIfNull();

        // The first link whose rel is "edit", in any letter case, is taken. The null-conditional
        // chain yields null when the document has no links or no such link.
        var editLink = entryXml.Links()?.AtRelFirstOrDefault("edit", StringComparison.OrdinalIgnoreCase)?.Address();
        // This throws an ArgumentException naming entryXml when the link is missing, which the
        // null-forgiving use of editLink below relies on.
        editLink.ThrowIfMissingEditLink(nameof(entryXml));

        // Delegates to the overload that takes the address, so the DELETE goes to the edit link,
        // not the self link.
        return httpClient.DeleteEntryPossiblyMissingAsync(editLink!, cancellationToken);
    }

    /// <summary>Sends an HTTP DELETE request for the fusion entry atom document identified by its edit link.</summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> used to send the request.</param>
    /// <param name="entryXml">The <see cref="XDocument"/> containing the fusion entry atom document, which should contain an edit link whose <c>rel</c> attribute is set to <c>edit</c>.</param>
    /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
    /// <returns>A <see cref="Task"/> representing the operation.</returns>
    /// <exception cref="ArgumentException">The edit link is missing from the <paramref name="entryXml"/>.</exception>
    /// <exception cref="ArgumentException">The <see cref="HttpRequestMessage"/> cannot be created.</exception>
    /// <exception cref="HttpRequestException">The HTTP response indicates failure.</exception>
    /// <exception cref="JsonException">The response message body did not contain an error message as JSON.</exception>
    public static Task DeleteEntryAsync(this HttpClient httpClient, XDocument entryXml, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull();
        entryXml.ThrowIfNull();

        // This uses the same edit-link lookup and missing-link rule as the PossiblyMissing
        // overload above.
        var editLink = entryXml.Links()?.AtRelFirstOrDefault("edit", StringComparison.OrdinalIgnoreCase)?.Address();
        editLink.ThrowIfMissingEditLink(nameof(entryXml));

        return httpClient.DeleteEntryAsync(editLink!, cancellationToken);
    }

    /// <summary>Sends an HTTP GET request for the fusion entry atom document identified by its self link, where the response message is read as an <see cref="XDocument"/>.</summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> used to send the request.</param>
    /// <param name="entryId">The id of the fusion entry atom document. Used to construct the request URI.</param>
    /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
    /// <returns>The response as an <see cref="XDocument"/>, or <see langword="null"/> if the response status code was 404 (Not Found).</returns>
    public static Task<XDocument?> GetFromXDocumentPossiblyMissingAsync(this HttpClient httpClient, Guid entryId, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull();
        // The empty Guid is rejected before any request is built.
        entryId.ThrowIfEmptyGuid();

        // Builds a relative URI in Guid's default hyphenated lowercase form, such as
        // "xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx.atom". It is resolved against the client's
        // BaseAddress, and a client without one cannot send it.
        return GetFromXDocumentPossiblyMissingAsync(httpClient, $"{entryId}.atom", cancellationToken);
    }

    /// <summary>Sends an HTTP GET request for the fusion entry atom document identified by its self link, where the response message is read as an <see cref="XDocument"/>.</summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> used to send the request.</param>
    /// <param name="entryXml">The <see cref="XDocument"/> containing the fusion entry atom document, which should contain a self link whose <c>rel</c> attribute is set to <c>self</c>.</param>
    /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
    /// <returns>The response as an <see cref="XDocument"/>, or <see langword="null"/> if the response status code was 404 (Not Found).</returns>
    /// <exception cref="ArgumentException">The self link is missing from the <paramref name="entryXml"/>.</exception>
    /// <exception cref="ArgumentException">The <see cref="HttpRequestMessage"/> cannot be created.</exception>
    /// <exception cref="HttpRequestException">The HTTP response indicates failure.</exception>
    public static Task<XDocument?> GetFromXDocumentPossiblyMissingAsync(this HttpClient httpClient, XDocument entryXml, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull();
        entryXml.ThrowIfNull();

        // GET targets the self link, while PUT and DELETE use the edit link. The lookup takes the
        // first match, ignores case and yields null when the link is absent.
        var selfLink = entryXml.Links()?.AtRelFirstOrDefault("self", StringComparison.OrdinalIgnoreCase)?.Address();
        selfLink.ThrowIfMissingSelfLink(nameof(entryXml));

        return httpClient.GetFromXDocumentPossiblyMissingAsync(selfLink!, cancellationToken);
    }

    /// <summary>Sends an HTTP GET request for the fusion entry atom document identified by its self link, where the response message is read as an <see cref="XDocument"/>.</summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> used to send the request.</param>
    /// <param name="requestUri">The request URI.</param>
    /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
    /// <returns>The response as an <see cref="XDocument"/>, or <see langword="null"/> if the response status code was 404 (Not Found).</returns>
    /// <exception cref="ArgumentException">The <see cref="HttpRequestMessage"/> cannot be created.</exception>
    /// <exception cref="HttpRequestException">The HTTP response indicates failure.</exception>
    public static async Task<XDocument?> GetFromXDocumentPossiblyMissingAsync(this HttpClient httpClient, string requestUri, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull();
        requestUri.ThrowIfNullOrWhiteSpace();

        using var requestMessage = new HttpRequestMessage(HttpMethod.Get, requestUri);
        // The task is awaited here rather than returned, so the using declaration keeps the
        // request alive until the response has been read. Returning the task directly would
        // dispose the request while it was still in flight.
        return await httpClient.SendFromXDocumentPossiblyMissingAsync(requestMessage, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>Sends an HTTP GET request for the fusion entry atom document identified by its self link, where the response message is read as an <see cref="XDocument"/>.</summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> used to send the request.</param>
    /// <param name="requestUri">The request URI.</param>
    /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
    /// <returns>The response as an <see cref="XDocument"/>, or <see langword="null"/> if the response status code was 404 (Not Found).</returns>
    /// <exception cref="ArgumentException">The <see cref="HttpRequestMessage"/> cannot be created.</exception>
    /// <exception cref="HttpRequestException">The HTTP response indicates failure.</exception>
    public static async Task<XDocument?> GetFromXDocumentPossiblyMissingAsync(this HttpClient httpClient, Uri requestUri, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull();
        requestUri.ThrowIfNull();

        using var requestMessage = new HttpRequestMessage(HttpMethod.Get, requestUri);
        return await httpClient.SendFromXDocumentPossiblyMissingAsync(requestMessage, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>Sends an HTTP GET request for the fusion entry atom document identified by its self link, where the response message is read as an <see cref="XDocument"/>.</summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> used to send the request.</param>
    /// <param name="entryId">The id of the fusion entry atom document. Used to construct the request URI.</param>
    /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
    /// <returns>The response as an <see cref="XDocument"/>.</returns>
    public static Task<XDocument> GetFromXDocumentAsync(this HttpClient httpClient, Guid entryId, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull();
        entryId.ThrowIfEmptyGuid();

        // Uses the same relative "{id}.atom" form as the PossiblyMissing overload.
        return httpClient.GetFromXDocumentAsync($"{entryId}.atom", cancellationToken);
    }

    /// <summary>Sends an HTTP GET request for the fusion entry atom document identified by its self link, where the response message is read as an <see cref="XDocument"/>.</summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> used to send the request.</param>
    /// <param name="entryXml">The <see cref="XDocument"/> containing the fusion entry atom document, which should contain a self link whose <c>rel</c> attribute is set to <c>self</c>.</param>
    /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
    /// <returns>The response as an <see cref="XDocument"/>.</returns>
    /// <exception cref="ArgumentException">The self link is missing from the <paramref name="entryXml"/>.</exception>
    /// <exception cref="ArgumentException">The <see cref="HttpRequestMessage"/> cannot be created.</exception>
    /// <exception cref="HttpRequestException">The HTTP response indicates failure.</exception>
    public static Task<XDocument> GetFromXDocumentAsync(this HttpClient httpClient, XDocument entryXml, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull();
        entryXml.ThrowIfNull();

        var selfLink = entryXml.Links()?.AtRelFirstOrDefault("self", StringComparison.OrdinalIgnoreCase)?.Address();
        selfLink.ThrowIfMissingSelfLink(nameof(entryXml));

        return httpClient.GetFromXDocumentAsync(selfLink!, cancellationToken);
    }

    /// <summary>Sends an HTTP GET request for the fusion entry atom document identified by its self link, where the response message is read as an <see cref="XDocument"/>.</summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> used to send the request.</param>
    /// <param name="requestUri">The request URI.</param>
    /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
    /// <returns>The response as an <see cref="XDocument"/>.</returns>
    /// <exception cref="ArgumentException">The <see cref="HttpRequestMessage"/> cannot be created.</exception>
    /// <exception cref="HttpRequestException">The HTTP response indicates failure.</exception>
    public static async Task<XDocument> GetFromXDocumentAsync(this HttpClient httpClient, string requestUri, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull();
        requestUri.ThrowIfNullOrWhiteSpace();

        using var requestMessage = new HttpRequestMessage(HttpMethod.Get, requestUri);
        return await httpClient.SendFromXDocumentAsync(requestMessage, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>Sends an HTTP GET request for the fusion entry atom document identified by its self link, where the response message is read as an <see cref="XDocument"/>.</summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> used to send the request.</param>
    /// <param name="requestUri">The request URI.</param>
    /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
    /// <returns>The response as an <see cref="XDocument"/>.</returns>
    /// <exception cref="ArgumentException">The <see cref="HttpRequestMessage"/> cannot be created.</exception>
    /// <exception cref="HttpRequestException">The HTTP response indicates failure.</exception>
    public static async Task<XDocument> GetFromXDocumentAsync(this HttpClient httpClient, Uri requestUri, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull();
        requestUri.ThrowIfNull();

        using var requestMessage = new HttpRequestMessage(HttpMethod.Get, requestUri);
        return await httpClient.SendFromXDocumentAsync(requestMessage, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>Gets an <see cref="IAsyncEnumerable{T}"/> where each <see cref="XDocument"/> returned from enumeration is a feed of <see cref="XDocument"/>s populated by a sequence of HTTP GET requests.</summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> used to send each request.</param>
    /// <param name="collectionId">The id of the feed of <see cref="XDocument"/>s. Used to construct the <see cref="Uri"/> to which each request is sent.</param>
    /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
    /// <returns>The <see cref="IAsyncEnumerable{T}"/> where each <see cref="XDocument"/> is a result of sending a request.</returns>
    public static IAsyncEnumerable<XDocument> GetFromXDocumentFeedAllAsync(this HttpClient httpClient,
                                                                           Guid collectionId,
                                                                           CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull();
        collectionId.ThrowIfEmptyGuid();

        // The collection is addressed by the bare Guid string, with no ".atom" suffix, unlike the
        // single-entry overloads. It is still a relative URI and needs the client's BaseAddress.
        return httpClient.GetFromXDocumentFeedAllAsync(collectionId.ToString(), cancellationToken);
    }

    /// <summary>Gets an <see cref="IAsyncEnumerable{T}"/> where each <see cref="XDocument"/> returned from enumeration is a feed of <see cref="XDocument"/>s populated by a sequence of HTTP GET requests.</summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> used to send each request.</param>
    /// <param name="feedUri">The URI at which the <see cref="XDocument"/> feed is located.</param>
    /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
    /// <returns>The <see cref="IAsyncEnumerable{T}"/> where each <see cref="XDocument"/> is a result of sending a request.</returns>
    /// <exception cref="ArgumentException">The <see cref="HttpRequestMessage"/> cannot be created.</exception>
    /// <exception cref="HttpRequestException">The HTTP response indicates failure.</exception>
    public static async IAsyncEnumerable<XDocument> GetFromXDocumentFeedAllAsync(this HttpClient httpClient,
                                                                                 string feedUri,
                                                                                 [EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        // Because this is an async iterator, these checks and the first request run only when
        // enumeration starts, not when the method is called. The Guid and Uri overloads validate
        // their own arguments eagerly before delegating here.
        httpClient.ThrowIfNull();
        feedUri.ThrowIfNullOrWhiteSpace();

        var nextLink = feedUri;

        // Pages are fetched lazily. The next page is requested only after the consumer has taken
        // every entry of the current one, and ending enumeration early sends no further requests.
        // A token given through WithCancellation reaches cancellationToken through the
        // EnumeratorCancellation attribute.
        do
        {
            // This is the variant that does not map a 404 to null, so a missing page, first or
            // later, surfaces as an error instead of ending the sequence. Entries already yielded
            // stay delivered.
            var feedXml = await httpClient.GetFromXDocumentAsync(nextLink, cancellationToken).ConfigureAwait(false);

            if (feedXml is null)
                yield break;

            // A page with no entries yields nothing, but its next link is still followed.
            foreach (var entryXml in feedXml.FeedEntries())
                yield return entryXml;

            // The first link whose rel is "next", in any letter case, drives the loop. A page with
            // no such link, or with no links at all, yields null and ends enumeration. A relative
            // address is resolved against the client's BaseAddress, not against the page that
            // carried it.
            nextLink = feedXml.Links()?.AtRelFirstOrDefault("next", StringComparison.OrdinalIgnoreCase)?.Address();
        } while (nextLink is not null);
    }

    /// <summary>Gets an <see cref="IAsyncEnumerable{T}"/> where each <see cref="XDocument"/> returned from enumeration is a feed of <see cref="XDocument"/>s populated by a sequence of HTTP GET requests.</summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> used to send each request.</param>
    /// <param name="feedUri">The <see cref="Uri"/> at which the <see cref="XDocument"/> feed is located.</param>
    /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
    /// <returns>The <see cref="IAsyncEnumerable{T}"/> where each <see cref="XDocument"/> is a result of sending a request.</returns>
    /// <exception cref="ArgumentException">The <see cref="HttpRequestMessage"/> cannot be created.</exception>
    /// <exception cref="HttpRequestException">The HTTP response indicates failure.</exception>
    public static IAsyncEnumerable<XDocument> GetFromXDocumentFeedAllAsync(this HttpClient httpClient,
                                                                           Uri feedUri,
                                                                           CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull();
        feedUri.ThrowIfNull();

        return httpClient.GetFromXDocumentFeedAllAsync(feedUri.ToString(), cancellationToken);
    }

    /// <summary>Sends an HTTP OPTIONS request for the fusion entry atom document identified by its self link.</summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> used to send the request.</param>
    /// <param name="entryXml">The <see cref="XDocument"/> containing the fusion entry atom document, which should contain a self link whose <c>rel</c> attribute is set to <c>self</c>.</param>
    /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
    /// <returns>The set of allowed HTTP methods, or <see langword="null"/> if the response status code was 404 (Not Found).</returns>
    /// <exception cref="ArgumentException">The self link is missing from the <paramref name="entryXml"/>.</exception>
    /// <exception cref="ArgumentException">The <see cref="HttpRequestMessage"/> cannot be created.</exception>
    /// <exception cref="HttpRequestException">The HTTP response indicates failure.</exception>
    /// <exception cref="JsonException">The response message body did not contain an error message as JSON.</exception>
    public static Task<IReadOnlyCollection<string>?> GetAllowedHttpMethodsPossiblyMissingAsync(this HttpClient httpClient, XDocument entryXml, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull();
        entryXml.ThrowIfNull();

        // OPTIONS also targets the self link.
        var selfLink = entryXml.Links()?.AtRelFirstOrDefault("self", StringComparison.OrdinalIgnoreCase)?.Address();
        selfLink.ThrowIfMissingSelfLink(nameof(entryXml));

        return httpClient.GetAllowedHttpMethodsPossiblyMissingAsync(selfLink!, cancellationToken);
    }

    /// <summary>Sends an HTTP OPTIONS request for the fusion entry atom document identified by its self link.</summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> used to send the request.</param>
    /// <param name="entryXml">The <see cref="XDocument"/> containing the fusion entry atom document, which should contain a self link whose <c>rel</c> attribute is set to <c>self</c>.</param>
    /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
    /// <returns>The set of allowed HTTP methods.</returns>
    /// <exception cref="ArgumentException">The self link is missing from the <paramref name="entryXml"/>.</exception>
    /// <exception cref="ArgumentException">The <see cref="HttpRequestMessage"/> cannot be created.</exception>
    /// <exception cref="HttpRequestException">The HTTP response indicates failure.</exception>
    /// <exception cref="JsonException">The response message body did not contain an error message as JSON.</exception>
    public static Task<IReadOnlyCollection<string>> GetAllowedHttpMethodsAsync(this HttpClient httpClient, XDocument entryXml, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull();
        entryXml.ThrowIfNull();

        var selfLink = entryXml.Links()?.AtRelFirstOrDefault("self", StringComparison.OrdinalIgnoreCase)?.Address();
        selfLink.ThrowIfMissingSelfLink(nameof(entryXml));

        return httpClient.GetAllowedHttpMethodsAsync(selfLink!, cancellationToken);
    }

    /// <summary>Sends an HTTP POST request for the specified fusion entry atom document.</summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> used to send the request.</param>
    /// <param name="entryXml">The <see cref="XDocument"/> representing the fusion entry atom document.</param>
    /// <param name="collectionId">The id of the collection to which the fusion entry atom document is to be posted. Used to construct the <see cref="Uri"/> to which the request is sent.</param>
    /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
    /// <returns>The fusion entry atom document returned by the response, or <see langword="null"/> if the response status code was 404 (Not Found).</returns>
    /// <exception cref="ArgumentException">The <see cref="HttpRequestMessage"/> cannot be created.</exception>
    /// <exception cref="HttpRequestException">The HTTP response indicates failure.</exception>
    /// <exception cref="JsonException">The response message body did not contain an error message as JSON.</exception>
    public static Task<XDocument> PostEntryAsXDocumentAsync(this HttpClient httpClient, XDocument entryXml, Guid collectionId, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull();
        entryXml.ThrowIfNull();
        collectionId.ThrowIfEmptyGuid();

        return httpClient.PostEntryAsXDocumentAsync(entryXml, collectionId.ToString(), cancellationToken);
    }

    /// <summary>Sends an HTTP POST request for the specified fusion entry atom document.</summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> used to send the request.</param>
    /// <param name="entryXml">The <see cref="XDocument"/> representing the fusion entry atom document.</param>
    /// <param name="collectionUri">The URI of the collection to which the fusion entry atom document is to be posted.</param>
    /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
    /// <returns>The fusion entry atom document returned by the response, or <see langword="null"/> if the response status code was 404 (Not Found).</returns>
    /// <exception cref="ArgumentException">The <see cref="HttpRequestMessage"/> cannot be created.</exception>
    /// <exception cref="HttpRequestException">The HTTP response indicates failure.</exception>
    public static async Task<XDocument> PostEntryAsXDocumentAsync(this HttpClient httpClient, XDocument entryXml, string collectionUri, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull();
        entryXml.ThrowIfNull();
        collectionUri.ThrowIfNullOrWhiteSpace();

        using var requestMessage = new HttpRequestMessage(HttpMethod.Post, collectionUri) { Content = new AtomEntryXmlContent(entryXml) };
        // Disposing the request also disposes its content, so the send has to finish inside this
        // using scope.
        return await httpClient.SendFromXDocumentAsync(requestMessage, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>Sends an HTTP POST request for the specified fusion entry atom document.</summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> used to send the request.</param>
    /// <param name="entryXml">The <see cref="XDocument"/> representing the fusion entry atom document.</param>
    /// <param name="collectionUri">The <see cref="Uri"/> of the collection to which the fusion entry atom document is to be posted.</param>
    /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
    /// <returns>The fusion entry atom document returned by the response, or <see langword="null"/> if the response status code was 404 (Not Found).</returns>
    /// <exception cref="ArgumentException">The <see cref="HttpRequestMessage"/> cannot be created.</exception>
    /// <exception cref="HttpRequestException">The HTTP response indicates failure.</exception>
    /// <exception cref="JsonException">The response message body did not contain an error message as JSON.</exception>
    public static async Task<XDocument> PostEntryAsXDocumentAsync(this HttpClient httpClient, XDocument entryXml, Uri collectionUri, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull();
        entryXml.ThrowIfNull();
        collectionUri.ThrowIfNull();

        using var requestMessage = new HttpRequestMessage(HttpMethod.Post, collectionUri) { Content = new AtomEntryXmlContent(entryXml) };
        return await httpClient.SendFromXDocumentAsync(requestMessage, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>Sends an HTTP POST request for the specified fusion entry atom document with the specified <paramref name="mediaStream"/> as the media.</summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> used to send the request.</param>
    /// <param name="entryXml">The <see cref="XDocument"/> representing the fusion entry atom document.</param>
    /// <param name="mediaStream">The <see cref="Stream"/> representing the media to be updated on the the response.</param>
    /// <param name="mediaContentType">The MIME content type of the media. Used to produce the <see cref="HttpContent"/> sent on the request and as the Content-Type header value.</param>
    /// <param name="collectionId">The id of the collection to which the request is to be sent. Used to construct the request <see cref="Uri"/>.</param>
    /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
    /// <returns>The fusion entry atom document returned by the response, or <see langword="null"/> if the response status code was 404 (Not Found).</returns>
    /// <exception cref="ArgumentException">The <see cref="HttpRequestMessage"/> cannot be created.</exception>
    /// <exception cref="HttpRequestException">The HTTP response indicates failure.</exception>
    /// <exception cref="JsonException">The response message body did not contain an error message as JSON.</exception>
    public static Task<XDocument> PostEntryAsXDocumentAsync(this HttpClient httpClient, XDocument entryXml, Stream mediaStream, string mediaContentType, Guid collectionId, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull();
        entryXml.ThrowIfNull();
        mediaStream.ThrowIfNull();
        mediaContentType.ThrowIfNullOrWhiteSpace();
        collectionId.ThrowIfEmptyGuid();

        return httpClient.PostEntryAsXDocumentAsync(entryXml, mediaStream, mediaContentType, collectionId.ToString(), cancellationToken);
    }

    /// <summary>Sends an HTTP POST request for the specified fusion entry atom document with the specified <paramref name="mediaStream"/> as the media.</summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> used to send the request.</param>
    /// <param name="entryXml">The <see cref="XDocument"/> representing the fusion entry atom document.</param>
    /// <param name="mediaStream">The <see cref="Stream"/> representing the media to be updated on the the response.</param>
    /// <param name="mediaContentType">The MIME content type of the media. Used to produce the <see cref="HttpContent"/> sent on the request and as the Content-Type header value.</param>
    /// <param name="collectionUri">The URI of the collection to which the request is to be sent.</param>
    /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
    /// <returns>The fusion entry atom document returned by the response, or <see langword="null"/> if the response status code was 404 (Not Found).</returns>
    /// <exception cref="ArgumentException">The <see cref="HttpRequestMessage"/> cannot be created.</exception>
    /// <exception cref="HttpRequestException">The HTTP response indicates failure.</exception>
    /// <exception cref="JsonException">The response message body did not contain an error message as JSON.</exception>
    public static async Task<XDocument> PostEntryAsXDocumentAsync(this HttpClient httpClient, XDocument entryXml, Stream mediaStream, string mediaContentType, string collectionUri, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull();
        entryXml.ThrowIfNull();
        mediaStream.ThrowIfNull();
        mediaContentType.ThrowIfNullOrWhiteSpace();
        collectionUri.ThrowIfNullOrWhiteSpace();

        // Entry and media are sent together in one request body through a single POST.
        using var requestMessage = new HttpRequestMessage(HttpMethod.Post, collectionUri) { Content = new FusionEntryAndMediaContent(new AtomEntryXmlContent(entryXml), new MediaStreamContent(mediaStream, mediaContentType)) };
        return await httpClient.SendFromXDocumentAsync(requestMessage, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>Sends an HTTP POST request for the specified fusion entry atom document with the specified <paramref name="mediaStream"/> as the media.</summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> used to send the request.</param>
    /// <param name="entryXml">The <see cref="XDocument"/> representing the fusion entry atom document.</param>
    /// <param name="mediaStream">The <see cref="Stream"/> representing the media to be updated on the the response.</param>
    /// <param name="mediaContentType">The MIME content type of the media. Used to produce the <see cref="HttpContent"/> sent on the request and as the Content-Type header value.</param>
    /// <param name="collectionUri">The <see cref="Uri"/> of the collection to which the fusion entry atom document is to be posted.</param>
    /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
    /// <returns>The fusion entry atom document returned by the response, or <see langword="null"/> if the response status code was 404 (Not Found).</returns>
    /// <exception cref="ArgumentException">The <see cref="HttpRequestMessage"/> cannot be created.</exception>
    /// <exception cref="HttpRequestException">The HTTP response indicates failure.</exception>
    /// <exception cref="JsonException">The response message body did not contain an error message as JSON.</exception>
    public static async Task<XDocument> PostEntryAsXDocumentAsync(this HttpClient httpClient, XDocument entryXml, Stream mediaStream, string mediaContentType, Uri collectionUri, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull();
        entryXml.ThrowIfNull();
        mediaStream.ThrowIfNull();
        mediaContentType.ThrowIfNullOrWhiteSpace();
        collectionUri.ThrowIfNull();

        using var requestMessage = new HttpRequestMessage(HttpMethod.Post, collectionUri) { Content = new FusionEntryAndMediaContent(new AtomEntryXmlContent(entryXml), new MediaStreamContent(mediaStream, mediaContentType)) };
        return await httpClient.SendFromXDocumentAsync(requestMessage, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>Sends an HTTP POST request for the specified fusion entry atom document with the specified <paramref name="mediaStream"/> as the media.</summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> used to send the request.</param>
    /// <param name="mediaStream">The <see cref="Stream"/> representing the media to be updated on the the response.</param>
    /// <param name="mediaContentType">The MIME content type of the media. Used to produce the <see cref="HttpContent"/> sent on the request and as the Content-Type header value.</param>
    /// <param name="collectionId">The id of the collection to which the request is to be sent.</param>
    /// <param name="entryId">The optional id of the fusion entry atom document. If specified, the let entry-id is set to this value in the request.</param>
    /// <param name="title">The optional title of the fusion entry atom document. If specified, the link title is set to this value in the request.</param>
    /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
    /// <returns>The fusion entry atom document returned by the response, or <see langword="null"/> if the response status code was 404 (Not Found).</returns>
    /// <exception cref="ArgumentException">The <see cref="HttpRequestMessage"/> cannot be created.</exception>
    /// <exception cref="HttpRequestException">The HTTP response indicates failure.</exception>
    /// <exception cref="JsonException">The response message body did not contain an error message as JSON.</exception>
    public static Task<XDocument> PostEntryAsXDocumentAsync(this HttpClient httpClient, Stream mediaStream, string mediaContentType, Guid collectionId, Guid? entryId = null, string? title = null, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull();
        mediaStream.ThrowIfNull();
        mediaContentType.ThrowIfNullOrWhiteSpace();
        collectionId.ThrowIfEmptyGuid();

        // entryId is optional, so only a supplied value is checked. Null passes, but an empty Guid
        // does not.
        if (entryId.HasValue)
            entryId.Value.ThrowIfEmptyGuid();

        return httpClient.PostEntryAsXDocumentAsync(mediaStream, mediaContentType, collectionId.ToString(), entryId.ToString(), title, cancellationToken);
    }

    /// <summary>Sends an HTTP POST request for the specified fusion entry atom document with the specified <paramref name="mediaStream"/> as the media.</summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> used to send the request.</param>
    /// <param name="mediaStream">The <see cref="Stream"/> representing the media to be updated on the the response.</param>
    /// <param name="mediaContentType">The MIME content type of the media. Used to produce the <see cref="HttpContent"/> sent on the request and as the Content-Type header value.</param>
    /// <param name="collectionUri">The URI of the collection to which the request is to be sent.</param>
    /// <param name="entryId">The optional id of the fusion entry atom document. If specified, the let entry-id is set to this value in the request.</param>
    /// <param name="title">The optional title of the fusion entry atom document. If specified, the link title is set to this value in the request.</param>
    /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
    /// <returns>The fusion entry atom document returned by the response, or <see langword="null"/> if the response status code was 404 (Not Found).</returns>
    /// <exception cref="ArgumentException">The <see cref="HttpRequestMessage"/> cannot be created.</exception>
    /// <exception cref="HttpRequestException">The HTTP response indicates failure.</exception>
    /// <exception cref="JsonException">The response message body did not contain an error message as JSON.</exception>
    public static async Task<XDocument> PostEntryAsXDocumentAsync(this HttpClient httpClient, Stream mediaStream, string mediaContentType, string collectionUri, string? entryId = null, string? title = null, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull();
        mediaStream.ThrowIfNull();
        mediaContentType.ThrowIfNullOrWhiteSpace();
        collectionUri.ThrowIfNullOrWhiteSpace();

        using var requestMessage = new HttpRequestMessage(HttpMethod.Post, collectionUri) { Content = new MediaStreamContent(mediaStream, mediaContentType) };

        // The id and title are carried as content headers alongside the media. What a null id or
        // title produces is decided inside these helpers.
        requestMessage.Content.Headers.SetFusionIdHeader(entryId);
        requestMessage.Content.Headers.SetFusionTitleHeader(title);

        return await httpClient.SendFromXDocumentAsync(requestMessage, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>Sends an HTTP POST request for the specified fusion entry atom document with the specified <paramref name="mediaStream"/> as the media.</summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> used to send the request.</param>
    /// <param name="mediaStream">The <see cref="Stream"/> representing the media to be updated on the the response.</param>
    /// <param name="mediaContentType">The MIME content type of the media. Used to produce the <see cref="HttpContent"/> sent on the request and as the Content-Type header value.</param>
    /// <param name="collectionUri">The URI of the collection to which the fusion entry atom document is to be posted.</param>
    /// <param name="entryId">The optional id of the fusion entry atom document. If specified, the let entry-id is set to this value in the request.</param>
    /// <param name="title">The optional title of the fusion entry atom document. If specified, the link title is set to this value in the request.</param>
    /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
    /// <returns>The fusion entry atom document returned by the response, or <see langword="null"/> if the response status code was 404 (Not Found).</returns>
    /// <exception cref="ArgumentException">The <see cref="HttpRequestMessage"/> cannot be created.</exception>
    /// <exception cref="HttpRequestException">The HTTP response indicates failure.</exception>
    /// <exception cref="JsonException">The response message body did not contain an error message as JSON.</exception>
    public static async Task<XDocument> PostEntryAsXDocumentAsync(this HttpClient httpClient, Stream mediaStream, string mediaContentType, Uri collectionUri, string? entryId = null, string? title = null, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull();
        mediaStream.ThrowIfNull();
        mediaContentType.ThrowIfNullOrWhiteSpace();
        collectionUri.ThrowIfNull();

        using var requestMessage = new HttpRequestMessage(HttpMethod.Post, collectionUri) { Content = new MediaStreamContent(mediaStream, mediaContentType) };

        requestMessage.Content.Headers.SetFusionIdHeader(entryId);
        requestMessage.Content.Headers.SetFusionTitleHeader(title);

        return await httpClient.SendFromXDocumentAsync(requestMessage, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>Sends an HTTP PUT request for the specified fusion entry atom document.</summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> used to send the request.</param>
    /// <param name="entryXml">The <see cref="XDocument"/> representing the fusion entry atom document to be updated; must contain an edit link with the expected <c>rel</c>.</param>
    /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
    /// <returns>The fusion entry atom document returned by the response.</returns>
    /// <exception cref="ArgumentException">The edit link is missing in <paramref name="entryXml"/>.</exception>
    /// <exception cref="ArgumentException">The entity tag is missing in <paramref name="entryXml"/>.</exception>
    /// <exception cref="ArgumentException">The HTTP request cannot be created.</exception>
    /// <exception cref="HttpRequestException">The HTTP response indicates failure.</exception>
    /// <exception cref="JsonException">The response message body did not contain an error message as JSON.</exception>
    public static Task<XDocument> PutEntryAsXDocumentAsync(this HttpClient httpClient, XDocument entryXml, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull();
        entryXml.ThrowIfNull();

        // True adds If-Match with the entry's ETag, so the server can refuse the PUT if the entry
        // changed since it was read. The document must therefore carry an ETag.
        return httpClient.PutEntryAsXDocumentCoreAsync(entryXml, true, cancellationToken);
    }

    /// <summary>Sends an HTTP PUT request for the specified fusion entry atom document.</summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> used to send the request.</param>
    /// <param name="entryXml">The <see cref="XDocument"/> representing the fusion entry atom document to be updated; must contain an edit link with the expected <c>rel</c>.</param>
    /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
    /// <returns>The fusion entry atom document returned by the response.</returns>
    /// <exception cref="ArgumentException">The edit link is missing in <paramref name="entryXml"/>.</exception>
    /// <exception cref="ArgumentException">The HTTP request cannot be created.</exception>
    /// <exception cref="HttpRequestException">The HTTP response indicates failure.</exception>
    /// <exception cref="JsonException">The response message body did not contain an error message as JSON.</exception>
    public static Task<XDocument> PutEntryAsXDocumentUnconditionallyAsync(this HttpClient httpClient, XDocument entryXml, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull();
        entryXml.ThrowIfNull();

        // False omits If-Match, so the PUT carries no version to compare and no ETag is needed in
        // the document.
        return httpClient.PutEntryAsXDocumentCoreAsync(entryXml, false, cancellationToken);
    }

    /// <summary>Sends an HTTP PUT request for the specified fusion entry and media atom documents.</summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> used to send the request.</param>
    /// <param name="entryXml">The <see cref="XDocument"/> representing the fusion entry atom to be updated; must contain an edit-media link with the expected <c>rel</c>.</param>
    /// <param name="mediaStream">The <see cref="Stream"/> with the media to be updated.</param>
    /// <param name="mediaContentType">The MIME content type of the media. Used to produce the <see cref="HttpContent"/> sent on the request and as the Content-Type header value.</param>
    /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
    /// <returns>The fusion entry and media atom documents returned by the response.</returns>
    /// <exception cref="ArgumentException">The edit-media link is missing in <paramref name="entryXml"/>.</exception>
    /// <exception cref="ArgumentException">The entity tag is missing in <paramref name="entryXml"/>.</exception>
    /// <exception cref="ArgumentException">The HTTP request cannot be created.</exception>
    /// <exception cref="HttpRequestException">The HTTP response indicates failure.</exception>
    /// <exception cref="JsonException">The response message body did not contain an error message as JSON.</exception>
    public static Task<XDocument> PutEntryAsXDocumentAsync(this HttpClient httpClient, XDocument entryXml, Stream mediaStream, string mediaContentType, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull();
        entryXml.ThrowIfNull();
        mediaStream.ThrowIfNull();
        mediaContentType.ThrowIfNullOrWhiteSpace();

        // The flags are (updateEntryAndMedia, includeIfMatchETagHeader); here that means entry
        // plus media, conditional.
        return httpClient.PutEntryAsXDocumentCoreAsync(entryXml, mediaStream, mediaContentType, true, true, cancellationToken);
    }

    /// <summary>Sends an HTTP PUT request for the specified fusion entry and media atom documents.</summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> used to send the request.</param>
    /// <param name="entryXml">The <see cref="XDocument"/> representing the fusion entry atom to be updated; must contain an edit-media link with the expected <c>rel</c>.</param>
    /// <param name="mediaStream">The <see cref="Stream"/> with the media to be updated.</param>
    /// <param name="mediaContentType">The MIME content type of the media. Used to produce the <see cref="HttpContent"/> sent on the request and as the Content-Type header value.</param>
    /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
    /// <returns>The fusion entry and media atom documents returned by the response.</returns>
    /// <exception cref="ArgumentException">The edit-media link is missing in <paramref name="entryXml"/>.</exception>
    /// <exception cref="ArgumentException">The HTTP request cannot be created.</exception>
    /// <exception cref="HttpRequestException">The HTTP response indicates failure.</exception>
    /// <exception cref="JsonException">The response message body did not contain an error message as JSON.</exception>
    public static Task<XDocument> PutEntryAsXDocumentUnconditionallyAsync(this HttpClient httpClient, XDocument entryXml, Stream mediaStream, string mediaContentType, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull();
        entryXml.ThrowIfNull();
        mediaStream.ThrowIfNull();
        mediaContentType.ThrowIfNullOrWhiteSpace();

        // Entry plus media, unconditional.
        return httpClient.PutEntryAsXDocumentCoreAsync(entryXml, mediaStream, mediaContentType, true, false, cancellationToken);
    }

    /// <summary>Sends an HTTP PUT request for the specified media atom document.</summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> used to send the request.</param>
    /// <param name="entryXml">The <see cref="XDocument"/> representing the fusion entry atom document to be updated; must contain an edit-media link with the expected <c>rel</c>.</param>
    /// <param name="mediaStream">The <see cref="Stream"/> with the media to be updated.</param>
    /// <param name="mediaContentType">The MIME content type of the media. Used to produce the <see cref="HttpContent"/> sent on the request and as the Content-Type header value.</param>
    /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
    /// <returns>The media atom document returned by the response.</returns>
    /// <exception cref="ArgumentException">The edit-media link is missing in <paramref name="entryXml"/>.</exception>
    /// <exception cref="ArgumentException">The entity tag is missing in <paramref name="entryXml"/>.</exception>
    /// <exception cref="ArgumentException">The HTTP request cannot be created.</exception>
    /// <exception cref="HttpRequestException">The HTTP response indicates failure.</exception>
    /// <exception cref="JsonException">The response message body did not contain an error message as JSON.</exception>
    public static Task<XDocument> PutMediaAsXDocumentAsync(this HttpClient httpClient, XDocument entryXml, Stream mediaStream, string mediaContentType, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull();
        entryXml.ThrowIfNull();
        mediaStream.ThrowIfNull();
        mediaContentType.ThrowIfNullOrWhiteSpace();

        // Media only, conditional; the entry document supplies just the edit-media link and the
        // ETag.
        return httpClient.PutEntryAsXDocumentCoreAsync(entryXml, mediaStream, mediaContentType, false, true, cancellationToken);
    }

    /// <summary>Sends an HTTP PUT request for the specified media atom document.</summary>
    /// <param name="httpClient">The <see cref="HttpClient"/> used to send the request.</param>
    /// <param name="entryXml">The <see cref="XDocument"/> representing the fusion entry atom document to be updated; must contain an edit-media link with the expected <c>rel</c>.</param>
    /// <param name="mediaStream">The <see cref="Stream"/> with the media to be updated.</param>
    /// <param name="mediaContentType">The MIME content type of the media. Used to produce the <see cref="HttpContent"/> sent on the request and as the Content-Type header value.</param>
    /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
    /// <returns>The media atom document returned by the response.</returns>
    /// <exception cref="ArgumentException">The edit-media link is missing in <paramref name="entryXml"/>.</exception>
    /// <exception cref="ArgumentException">The HTTP request cannot be created.</exception>
    /// <exception cref="HttpRequestException">The HTTP response indicates failure.</exception>
    /// <exception cref="JsonException">The response message body did not contain an error message as JSON.</exception>
    public static Task<XDocument> PutMediaAsXDocumentUnconditionallyAsync(this HttpClient httpClient, XDocument entryXml, Stream mediaStream, string mediaContentType, CancellationToken cancellationToken = default)
    {
        httpClient.ThrowIfNull();
        entryXml.ThrowIfNull();
        mediaStream.ThrowIfNull();
        mediaContentType.ThrowIfNullOrWhiteSpace();

        // Media only, unconditional.
        return httpClient.PutEntryAsXDocumentCoreAsync(entryXml, mediaStream, mediaContentType, false, false, cancellationToken);
    }

    /// <summary>
    /// Replaces the entry document at its edit link. The link is checked before the request is
    /// built and the ETag after, so a missing ETag throws with the request already created. The
    /// using declaration disposes the request on that path.
    /// </summary>
    private static async Task<XDocument> PutEntryAsXDocumentCoreAsync(this HttpClient httpClient, XDocument entryXml, bool includeIfMatchETagHeader, CancellationToken cancellationToken = default)
    {
        var editLink = entryXml.Links()?.AtRelFirstOrDefault("edit", StringComparison.OrdinalIgnoreCase)?.Address();
        editLink.ThrowIfMissingEditLink(nameof(entryXml));

        using var requestMessage = new HttpRequestMessage(HttpMethod.Put, editLink!) { Content = new AtomEntryXmlContent(entryXml) };

        if (includeIfMatchETagHeader)
        {
            // The ETag comes from the entry document itself, so it is the version that document
            // was read at. A copy edited from an older read sends the older tag.
            var eTag = entryXml.ETag();
            eTag.ThrowIfMissingETagAttribute(nameof(entryXml));
            // EntityTagHeaderValue's single-argument constructor requires a quoted string, so the
            // stored ETag must already include its quotes, for example "\"5\"" rather than "5". An
            // unquoted value or a W/-prefixed one throws FormatException here, before anything is
            // sent.
            requestMessage.Headers.IfMatch.Add(new EntityTagHeaderValue(eTag!));
        }

        return await httpClient.SendFromXDocumentAsync(requestMessage, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Media updates always go to the edit-media link, even when the entry is sent along with the
    /// media; the edit link is not consulted. updateEntryAndMedia chooses between a combined
    /// entry-and-media body and a media-only body.
    /// </summary>
    private static async Task<XDocument> PutEntryAsXDocumentCoreAsync(this HttpClient httpClient, XDocument entryXml, Stream mediaStream, string mediaContentType, bool updateEntryAndMedia, bool includeIfMatchETagHeader, CancellationToken cancellationToken = default)
    {
        var editMediaLink = entryXml.Links()?.AtRelFirstOrDefault("edit-media", StringComparison.OrdinalIgnoreCase)?.Address();
        editMediaLink.ThrowIfMissingEditMediaLink(nameof(entryXml));

        // When updateEntryAndMedia is false, entryXml contributes no body. It only supplies the
        // link and, for conditional calls, the ETag.
        using var requestMessage = new HttpRequestMessage(HttpMethod.Put, editMediaLink!) { Content = updateEntryAndMedia ? new FusionEntryAndMediaContent(new AtomEntryXmlContent(entryXml), new MediaStreamContent(mediaStream, mediaContentType)) : new MediaStreamContent(mediaStream, mediaContentType) };

        if (includeIfMatchETagHeader)
        {
            // The same quoted-ETag rule applies here as in the entry-only PUT.
            var eTag = entryXml.ETag();
            eTag.ThrowIfMissingETagAttribute(nameof(entryXml));
            requestMessage.Headers.IfMatch.Add(new EntityTagHeaderValue(eTag!));
        }

        return await httpClient.SendFromXDocumentAsync(requestMessage, cancellationToken).ConfigureAwait(false);
    }
}
