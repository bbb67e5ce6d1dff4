using System.Net;
using System.Runtime.CompilerServices;
using System.ServiceModel.Syndication;
using Privifen.ServicePlatform.Http.Internal;

namespace Privifen.ServicePlatform.Http;

/// <summary>
/// Helpful asynchronous extension methods for the <see cref="HttpClient"/> to simplify
/// working with identifiers, URIs and other common operations.
/// </summary>
public static class HttpClientSyndicationExtensions
{
    #region SendFromSyndicationItem* operations (Send operations return a strongly-typed response object.)

    /// <summary>
    /// <para>Sends the specified <see cref="HttpRequestMessage"/> which is asynchronously
    /// parsed into a <see cref="SyndicationItem"/>, using default <see cref="HttpCompletionOption.ResponseHeadersRead"/> semantics.</para>
    /// <para>IMPORTANT: You are responsible for disposing the request message.</para>
    /// </summary>
    /// <param name="httpClient">The HTTP client to use to send the request.</param>
    /// <param name="requestMessage">The HTTP request to send.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>The task object representing the asynchronous operation.</returns>
    public static Task<SyndicationItem?> SendFromSyndicationItemPossiblyMissingAsync(
        this HttpClient httpClient,
        HttpRequestMessage requestMessage,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentNullException.ThrowIfNull(requestMessage);

        // false: a 404 response comes back as null instead of being parsed.
        return SendFromSyndicationItemCoreAsync(httpClient, requestMessage, false, cancellationToken);
    }

    /// <summary>
    /// <para>Sends the specified <see cref="HttpRequestMessage"/> which is asynchronously
    /// parsed into a <see cref="SyndicationItem"/>, using default <see cref="HttpCompletionOption.ResponseHeadersRead"/> semantics.</para>
    /// <para>IMPORTANT: You are responsible for disposing the request message.</para>
    /// </summary>
    /// <param name="httpClient">The HTTP client to use to send the request.</param>
    /// <param name="requestMessage">The HTTP request to send.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>The task object representing the asynchronous operation.</returns>
    /// <exception cref="HttpRequestExceptionWithStatus">The server responded with an error.</exception>
    public static Task<SyndicationItem?> SendFromSyndicationItemAsync(
        this HttpClient httpClient,
        HttpRequestMessage requestMessage,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentNullException.ThrowIfNull(requestMessage);

        // true is forwarded as throwIfNotFound. The core method's 404-to-null check still applies
        // to any 404 response that does come back.
        return SendFromSyndicationItemCoreAsync(httpClient, requestMessage, true, cancellationToken);
    }

    /// <summary>
    /// <para>Sends the specified <see cref="HttpRequestMessage"/> which is asynchronously
    /// parsed into a <see cref="SyndicationFeed"/>, using default <see cref="HttpCompletionOption.ResponseHeadersRead"/> semantics.</para>
    /// <para>IMPORTANT: You are responsible for disposing the request message.</para>
    /// </summary>
    /// <param name="httpClient">The HTTP client to use to send the request.</param>
    /// <param name="requestMessage">The HTTP request to send.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>The task object representing the asynchronous operation.</returns>
    /// <exception cref="HttpRequestExceptionWithStatus">The server responded with an error.</exception>
    public static async Task<SyndicationFeed?> SendFromSyndicationFeedAsync(
        this HttpClient httpClient,
        HttpRequestMessage requestMessage,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentNullException.ThrowIfNull(requestMessage);

        // The linked source lets this method add its own deadline without touching the caller's
        // token. It also lets the catch below tell the two apart, because cts is cancelled only by
        // the caller's token or by CancelAfter. With ResponseHeadersRead the body is read after
        // the send has returned, and the CancelAfter deadline bounds that read as well. An
        // HttpClient.Timeout of Timeout.InfiniteTimeSpan (-1 ms) is accepted by CancelAfter and
        // sets no deadline.
        using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);

        // Since we are reading the response stream until we reach the end within
        // the LINQ to XML lazy enumeration we cannot use the normal "SendAsync" method
        // because it will simply read the entire response and buffer it based on the
        // type of content and the '.MaxResponseContentBufferSize' property initialized.

        cts.CancelAfter(httpClient.Timeout);

        // The response is disposed when this method returns, so the awaited read below must have
        // consumed everything the returned feed needs. Nothing handed back may still depend on the
        // response stream being open.
        using var response = await httpClient
            .SendWithResponseHeadersReadAsync(requestMessage, true, cts.Token)
            .ConfigureAwait(false);

        // The filter only matches once cts has been cancelled, so parse and I/O errors that have
        // nothing to do with cancellation propagate untouched. When it does match, any exception
        // type, not only OperationCanceledException, is wrapped in a TaskCanceledException with
        // the original as the inner exception.
        try
        {
            // The read is awaited inside the try, not returned as a bare task, so that its
            // failures pass through the cancellation filter below.
            return await response.Content
                .ReadAsSyndicationFeedAsync(cts.Token)
                .ConfigureAwait(false);
        }
        catch (Exception ex) when (cts.Token.IsCancellationRequested)
        {
            // Translate timeout errors into a more friendly exception type.
            // Timeouts can occur when initially reading the response headers and
            // when lazily reading the response content while enumerating over
            // the lazy LINQ-to-XML results.

            bool wasCanceled = cancellationToken.IsCancellationRequested;

            // If the 'cancellationToken' was cancelled then we'll allow it to propagate.
            if (wasCanceled)
                throw new TaskCanceledException(
                    "The HTTP request was canceled due to cancellation of the passed-in CancellationToken.", ex);

            // This line is reached only when the caller's token is not cancelled. That leaves the
            // CancelAfter deadline as the only other thing that can cancel cts. Example: with the
            // default HttpClient.Timeout of 100 seconds the message ends "...Timeout of 100
            // seconds elapsing."
            throw new TaskCanceledException(
                $"The HTTP request using {nameof(HttpCompletionOption.ResponseHeadersRead)} was canceled due " +
                $"to the configured {nameof(HttpClient.Timeout)} of {httpClient.Timeout.TotalSeconds} seconds elapsing.", ex);
        }
    }

    /// <summary>
    /// This is the shared body of both item send methods. throwIfNotFound is false for the
    /// PossiblyMissing variant and true for the strict one. The caller keeps ownership of
    /// requestMessage and disposes it; this method disposes only the response and its own token
    /// source.
    /// </summary>
    private static async Task<SyndicationItem?> SendFromSyndicationItemCoreAsync(
        HttpClient httpClient,
        HttpRequestMessage requestMessage,
        bool throwIfNotFound,
        CancellationToken cancellationToken)
    {
        // As in the feed method, this is a linked source: cancellation comes only from the
        // caller's token or from the CancelAfter deadline, which is how the catch below picks its
        // message.
        using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);

        // Since we are reading the response stream until we reach the end within
        // the LINQ to XML lazy enumeration we cannot use the normal "SendAsync" method
        // because it will simply read the entire response and buffer it based on the
        // type of content and the '.MaxResponseContentBufferSize' property initialized.

        cts.CancelAfter(httpClient.Timeout);

        // throwIfNotFound is passed on unchanged. Whatever the helper does with it, a 404 that
        // still comes back as a response is handled by the check just below.
        using var response = await httpClient
            .SendWithResponseHeadersReadAsync(requestMessage, throwIfNotFound, cts.Token)
            .ConfigureAwait(false);

        try
        {
            // A 404 returns null without reading the body, so an error body is never handed to the
            // Atom parser. This is how the PossiblyMissing callers get null for a missing entry.
            if (response.StatusCode is HttpStatusCode.NotFound)
                return null;

            // Only non-404 responses get here; a null result from the reader is passed straight
            // through to the caller.
            return await response.Content
                .ReadAsSyndicationItemAsync(cts.Token)
                .ConfigureAwait(false);
        }
        catch (Exception ex) when (cts.Token.IsCancellationRequested)
        {
            // Translate timeout errors into a more friendly exception type.
            // Timeouts can occur when initially reading the response headers and
            // when lazily reading the response content while enumerating over
            // the lazy LINQ-to-XML results.

            bool wasCanceled = cancellationToken.IsCancellationRequested;

            // If the 'cancellationToken' was cancelled then we'll allow it to propagate.
            if (wasCanceled)
                throw new TaskCanceledException(
                    "The HTTP request was canceled due to cancellation of the passed-in CancellationToken.", ex);

            // Reached only when the caller's token is still not cancelled, so the deadline set by
            // CancelAfter is the cause.
            throw new TaskCanceledException(
                $"The HTTP request using {nameof(HttpCompletionOption.ResponseHeadersRead)} was canceled due " +
                $"to the configured {nameof(HttpClient.Timeout)} of {httpClient.Timeout.TotalSeconds} seconds elapsing.", ex);
        }
    }

    #endregion

    #region DeleteEntry* operations

    /// <summary>
    /// Deletes the OBDENIA Fusion Atom Syndication entry at the URI specified by its "EditUri".
    /// </summary>
    /// <param name="httpClient">The HTTP client to use for this operation.</param>
    /// <param name="item">The OBDENIA Fusion Atom Syndication entry to delete.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>A task object representing the asynchronous operation.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="httpClient"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="item"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentException"><paramref name="item"/> does not have an "EditUri".</exception>
    public static Task DeleteEntryPossiblyMissingAsync(
        this HttpClient httpClient,
        SyndicationItem item,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentNullException.ThrowIfNull(item);

        // EditUri may be null; the next line turns that into an ArgumentException naming item
        // before any request is made.
        Uri? requestUri = item.EditUri();

        ArgumentException.ThrowIfMissingEditLink(requestUri, nameof(item));

        return httpClient.DeleteEntryPossiblyMissingAsync(requestUri, cancellationToken);
    }

    /// <summary>
    /// Deletes the OBDENIA Fusion Atom Syndication entry at the URI specified by its "EditUri".
    /// </summary>
    /// <param name="httpClient">The HTTP client to use for this operation.</param>
    /// <param name="item">The OBDENIA Fusion Atom Syndication entry to delete.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>A task object representing the asynchronous operation.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="httpClient"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="item"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentException"><paramref name="item"/> does not have an "EditUri".</exception>
    public static Task DeleteEntryAsync(
        this HttpClient httpClient,
        SyndicationItem item,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentNullException.ThrowIfNull(item);

        // Same rule as the PossiblyMissing overload: a missing edit link throws before delegating.
        Uri? requestUri = item.EditUri();

        ArgumentException.ThrowIfMissingEditLink(requestUri, nameof(item));

        return httpClient.DeleteEntryAsync(requestUri, cancellationToken);
    }

    #endregion

    #region GetFromSyndicationItem* operations

    /// <summary>
    /// Sends <see cref="HttpMethod.Get"/> to the OBDENIA Fusion REST URI in the format : <c>https://host/{app}/{collection}/{entryId}.atom</c>
    /// </summary>
    /// <param name="httpClient">The HTTP client to use for this operation.</param>
    /// <param name="entryId">The OBDENIA Fusion entry identifier.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>A task object representing the asynchronous operation.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="httpClient"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentException"><paramref name="entryId"/> is <see cref="Guid.Empty"/>.</exception>
    public static Task<SyndicationItem?> GetFromSyndicationItemPossiblyMissingAsync(
        this HttpClient httpClient,
        Guid entryId,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentException.ThrowIfEmptyGuid(entryId);

        return GetFromSyndicationItemPossiblyMissingAsync(httpClient, $"{entryId}.atom", cancellationToken);
    }

    /// <summary>
    /// Sends <see cref="HttpMethod.Get"/> to the OBDENIA Fusion REST URI contained in the specified entry's "SelfUri".
    /// </summary>
    /// <param name="httpClient">The HTTP client to use for this operation.</param>
    /// <param name="item">The OBDENIA Fusion Fusion Atom Syndication entry.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>A task object representing the asynchronous operation.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="httpClient"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentException"><paramref name="item"/> does not have a "SelfUri".</exception>
    public static Task<SyndicationItem?> GetFromSyndicationItemPossiblyMissingAsync(
        this HttpClient httpClient,
        SyndicationItem item,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentNullException.ThrowIfNull(item);

        // The read uses the self link, not the edit link; a missing one throws on the next line.
        Uri? requestUri = item.SelfUri();

        ArgumentException.ThrowIfMissingSelfLink(requestUri, nameof(item));

        return httpClient.GetFromSyndicationItemPossiblyMissingAsync(requestUri, cancellationToken);
    }

    /// <summary>
    /// Sends <see cref="HttpMethod.Get"/> to the specified URI.
    /// </summary>
    /// <param name="httpClient">The HTTP client to use for this operation.</param>
    /// <param name="requestUri">The URI of the OBDENIA Fusion entry to retrieve.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>A task object representing the asynchronous operation.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="httpClient"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="requestUri"/> is <c>null</c>.</exception>
    public static async Task<SyndicationItem?> GetFromSyndicationItemPossiblyMissingAsync(
        this HttpClient httpClient,
        string requestUri,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentException.ThrowIfNullOrWhiteSpace(requestUri);

        using var requestMessage = new HttpRequestMessage(HttpMethod.Get, requestUri);

        return await httpClient
            .SendFromSyndicationItemPossiblyMissingAsync(requestMessage, cancellationToken)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Sends <see cref="HttpMethod.Get"/> to the specified URI.
    /// </summary>
    /// <param name="httpClient">The HTTP client to use for this operation.</param>
    /// <param name="requestUri">The URI of the OBDENIA Fusion entry to retrieve.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>A task object representing the asynchronous operation.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="httpClient"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="requestUri"/> is <c>null</c>.</exception>
    public static async Task<SyndicationItem?> GetFromSyndicationItemPossiblyMissingAsync(
        this HttpClient httpClient,
        Uri requestUri,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentNullException.ThrowIfNull(requestUri);

        using var requestMessage = new HttpRequestMessage(HttpMethod.Get, requestUri);

        return await httpClient
            .SendFromSyndicationItemPossiblyMissingAsync(requestMessage, cancellationToken)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Sends <see cref="HttpMethod.Get"/> to the OBDENIA Fusion REST URI in the format : <c>https://host/{app}/{collection}/{entryId}.atom</c>
    /// </summary>
    /// <param name="httpClient">The HTTP client to use for this operation.</param>
    /// <param name="entryId">The OBDENIA Fusion entry identifier.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>A task object representing the asynchronous operation.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="httpClient"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentException"><paramref name="entryId"/> is <c>Guid.Empty</c>.</exception>
    public static Task<SyndicationItem?> GetFromSyndicationItemAsync(
        this HttpClient httpClient,
        Guid entryId,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentException.ThrowIfEmptyGuid(entryId);

        // Same relative "{entryId}.atom" resolution against BaseAddress as the PossiblyMissing
        // Guid overload, so BaseAddress needs its trailing slash here too.
        return httpClient.GetFromSyndicationItemAsync($"{entryId}.atom", cancellationToken);
    }

    /// <summary>
    /// Sends <see cref="HttpMethod.Get"/> to the OBDENIA Fusion REST URI contained in the specified entry's "SelfUri".
    /// </summary>
    /// <param name="httpClient">The HTTP client to use for this operation.</param>
    /// <param name="item">The OBDENIA Fusion Fusion Atom Syndication entry.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>A task object representing the asynchronous operation.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="httpClient"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentException"><paramref name="item"/> does not have a "SelfUri".</exception>
    /// <exception cref="HttpRequestExceptionWithStatus">The server responded with an error.</exception>
    public static Task<SyndicationItem?> GetFromSyndicationItemAsync(
        this HttpClient httpClient,
        SyndicationItem item,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentNullException.ThrowIfNull(item);

        // As in the PossiblyMissing overload, a null self link is rejected before any request is
        // built.
        Uri? requestUri = item.SelfUri();

        ArgumentException.ThrowIfMissingSelfLink(requestUri, nameof(item));

        return httpClient.GetFromSyndicationItemAsync(requestUri, cancellationToken);
    }

    /// <summary>
    /// Sends <see cref="HttpMethod.Get"/> to the specified URI.
    /// </summary>
    /// <param name="httpClient">The HTTP client to use for this operation.</param>
    /// <param name="requestUri">The URI of the OBDENIA Fusion entry to retrieve.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>A task object representing the asynchronous operation.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="httpClient"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="requestUri"/> is <c>null</c>.</exception>
    /// <exception cref="HttpRequestExceptionWithStatus">The server responded with an error.</exception>
    public static async Task<SyndicationItem?> GetFromSyndicationItemAsync(
        this HttpClient httpClient,
        string requestUri,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentException.ThrowIfNullOrWhiteSpace(requestUri);

        using var requestMessage = new HttpRequestMessage(HttpMethod.Get, requestUri);

        return await httpClient
            .SendFromSyndicationItemAsync(requestMessage, cancellationToken)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Sends <see cref="HttpMethod.Get"/> to the specified URI.
    /// </summary>
    /// <param name="httpClient">The HTTP client to use for this operation.</param>
    /// <param name="requestUri">The URI of the OBDENIA Fusion entry to retrieve.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>A task object representing the asynchronous operation.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="httpClient"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="requestUri"/> is <c>null</c>.</exception>
    /// <exception cref="HttpRequestExceptionWithStatus">The server responded with an error.</exception>
    public static async Task<SyndicationItem?> GetFromSyndicationItemAsync(
        this HttpClient httpClient,
        Uri requestUri,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentNullException.ThrowIfNull(requestUri);

        using var requestMessage = new HttpRequestMessage(HttpMethod.Get, requestUri);

        return await httpClient
            .SendFromSyndicationItemAsync(requestMessage, cancellationToken)
            .ConfigureAwait(false);
    }

    #endregion

    #region GetFromSyndicationFeed*

    /// <summary>
    /// Sends <see cref="HttpMethod.Get"/> to the OBDENIA Fusion REST URI in the format : <c>https://host/{app}/{collection}</c>
    /// </summary>
    /// <param name="httpClient">The HTTP client to use for this operation.</param>
    /// <param name="collectionId">The OBDENIA Fusion collection identifier.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>A task object representing the asynchronous operation.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="httpClient"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentException"><paramref name="collectionId"/> is <see cref="Guid.Empty"/>.</exception>
    /// <exception cref="HttpRequestExceptionWithStatus">The server responded with an error.</exception>
    public static Task<SyndicationFeed?> GetFromSyndicationFeedAsync(
        this HttpClient httpClient,
        Guid collectionId,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentException.ThrowIfEmptyGuid(collectionId);

        return httpClient.GetFromSyndicationFeedAsync(collectionId.ToString(), cancellationToken);
    }

    /// <summary>
    /// Sends <see cref="HttpMethod.Get"/> to the specified URI.
    /// </summary>
    /// <param name="httpClient">The HTTP client to use for this operation.</param>
    /// <param name="requestUri">The URI of the OBDENIA Fusion feed to retrieve.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>A task object representing the asynchronous operation.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="httpClient"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="requestUri"/> is <c>null</c>.</exception>
    /// <exception cref="HttpRequestExceptionWithStatus">The server responded with an error.</exception>
    public static async Task<SyndicationFeed?> GetFromSyndicationFeedAsync(
        this HttpClient httpClient,
        string requestUri,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentException.ThrowIfNullOrWhiteSpace(requestUri);

        using var requestMessage = new HttpRequestMessage(HttpMethod.Get, requestUri);

        return await httpClient
            .SendFromSyndicationFeedAsync(requestMessage, cancellationToken)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Sends <see cref="HttpMethod.Get"/> to the specified URI.
    /// </summary>
    /// <param name="httpClient">The HTTP client to use for this operation.</param>
    /// <param name="requestUri">The URI of the OBDENIA Fusion feed to retrieve.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>A task object representing the asynchronous operation.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="httpClient"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="requestUri"/> is <c>null</c>.</exception>
    /// <exception cref="HttpRequestExceptionWithStatus">The server responded with an error.</exception>
    public static async Task<SyndicationFeed?> GetFromSyndicationFeedAsync(
        this HttpClient httpClient,
        Uri requestUri,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentNullException.ThrowIfNull(requestUri);

        using var requestMessage = new HttpRequestMessage(HttpMethod.Get, requestUri);

        return await httpClient
            .SendFromSyndicationFeedAsync(requestMessage, cancellationToken)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// <para>Sends <see cref="HttpMethod.Get"/> to the OBDENIA Fusion REST URI in the format : <c>https://host/{app}/{collection}</c>
    /// to any enumerable requests for <see cref="IFusionEntityResult{T}">IFusionEntityResult&lt;&gt;</see> results.</para>
    /// <para>The returned value is a lazy enumeration that will read responses from the HTTP feed until
    /// no more results are indicated from the server.</para>
    /// </summary>
    /// <param name="httpClient">The HTTP client to use to read syndication feed entries from.</param>
    /// <param name="collectionId">The OBDENIA Fusion collection identifier.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>A lazy enumeration over all feed entries contained or retrieved from the server.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="httpClient"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentException"><paramref name="collectionId"/> is <see cref="Guid.Empty"/>.</exception>
    /// <exception cref="HttpRequestExceptionWithStatus">The Fusion REST API responded with an error.</exception>
    /// <seealso cref="IFusionEntityResult{T}.Next"/>
    /// <seealso cref="IFusionEntityMetadata.Next"/>
    public static IAsyncEnumerable<SyndicationItem> GetFromSyndicationFeedAllAsync(
        this HttpClient httpClient,
        Guid collectionId,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentException.ThrowIfEmptyGuid(collectionId);

        // This forwards to the iterator overload. The Guid is checked eagerly here, while the
        // string checks there run only once enumeration starts.
        return httpClient.GetFromSyndicationFeedAllAsync(collectionId.ToString(), cancellationToken);
    }

    /// <summary>
    /// <para>Sends <see cref="HttpMethod.Get"/> to the specified <see cref="Uri"/>
    /// to any enumerable requests for <see cref="IFusionEntityResult{T}">IFusionEntityResult&lt;&gt;</see> results.</para>
    /// <para>The returned value is a lazy enumeration that will read responses from the HTTP feed until
    /// no more results are indicated from the server.</para>
    /// </summary>
    /// <param name="httpClient">The HTTP client to use to read syndication feed entries from.</param>
    /// <param name="feedUri">The URI of the OBDENIA Fusion feed to retrieve.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>A lazy enumeration over all feed entries contained or retrieved from the server.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="httpClient"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentException"><paramref name="feedUri"/> is <c>null</c>, empty, or consists only of white-space characters.</exception>
    /// <exception cref="HttpRequestExceptionWithStatus">The Fusion REST API responded with an error.</exception>
    /// <seealso cref="IFusionEntityResult{T}.Next"/>
    /// <seealso cref="IFusionEntityMetadata.Next"/>
    public static async IAsyncEnumerable<SyndicationItem> GetFromSyndicationFeedAllAsync(
        this HttpClient httpClient,
        string feedUri,
        [EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        // This is an async iterator, so these checks run on the first MoveNextAsync, not when the
        // method is called. A blank feedUri therefore surfaces while the sequence is being
        // enumerated.
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentException.ThrowIfNullOrWhiteSpace(feedUri);

        // Each pass fetches one page. The loop ends when a page request yields no feed or when a
        // page carries no next link. The token passed to each request also receives the token
        // given through WithCancellation, because the parameter is marked
        // [EnumeratorCancellation].
        while (true)
        {
            SyndicationFeed? feed = await httpClient
                .GetFromSyndicationFeedAsync(feedUri, cancellationToken)
                .ConfigureAwait(false);

            // A null feed ends the sequence quietly instead of throwing; the var pattern then
            // matches every non-null feed.
            switch (feed)
            {
                case null:
                    yield break;

                case var feedNotNull:
                {
                    // A page's items are yielded before the next page is requested. The next
                    // request is sent only after the consumer moves past the last item, so a
                    // consumer that stops early never triggers it.
                    foreach (SyndicationItem item in feedNotNull.Items)
                    {
                        yield return item;
                    }

                    // The next link replaces feedUri, so every later request goes wherever the
                    // server pointed. An empty page that still has a next link moves on to that
                    // link instead of stopping.
                    feedUri = feedNotNull.NextUri()?.ToString();

                    if (feedUri is null)
                        yield break;

                    break;
                }
            }
        }
    }

    /// <summary>
    /// <para>Sends <see cref="HttpMethod.Get"/> to the OBDENIA Fusion REST URI in the format : <c>https://host/{app}/{collection}</c>
    /// to any enumerable requests for <see cref="IFusionEntityResult{T}">IFusionEntityResult&lt;&gt;</see> results.</para>
    /// <para>The returned value is a lazy enumeration that will read responses from the HTTP feed until
    /// no more results are indicated from the server.</para>
    /// </summary>
    /// <param name="httpClient">The HTTP client to use to read syndication feed entries from.</param>
    /// <param name="feedUri">The URI of the OBDENIA Fusion feed to retrieve.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>A lazy enumeration over all feed entries contained or retrieved from the server.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="httpClient"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="feedUri"/> is <c>null</c>.</exception>
    /// <exception cref="HttpRequestExceptionWithStatus">The Fusion REST API responded with an error.</exception>
    /// <seealso cref="IFusionEntityResult{T}.Next"/>
    /// <seealso cref="IFusionEntityMetadata.Next"/>
    public static IAsyncEnumerable<SyndicationItem> GetFromSyndicationFeedAllAsync(
        this HttpClient httpClient,
        Uri feedUri,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentNullException.ThrowIfNull(feedUri);

        // The Uri is turned back into a string so all overloads share one iterator. The null check
        // here runs at call time, unlike the checks inside the iterator.
        return httpClient.GetFromSyndicationFeedAllAsync(feedUri.ToString(), cancellationToken);
    }

    #endregion

    #region GetAllowedHttpMethods* operations

    /// <summary>
    /// Sends <see cref="HttpMethod.Options"/> to an entry's "SelfUri".
    /// </summary>
    /// <param name="httpClient">The HTTP client to use for this operation.</param>
    /// <param name="item">The OBDENIA Fusion Atom Syndication entry.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>A task object representing the asynchronous operation.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="httpClient"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentException"><paramref name="item"/> does not have a "SelfUri".</exception>
    public static Task<IReadOnlyCollection<string>?> GetAllowedHttpMethodsPossiblyMissingAsync(
        this HttpClient httpClient,
        SyndicationItem item,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentNullException.ThrowIfNull(item);

        // OPTIONS is sent to the self link, and an entry without one is rejected here.
        Uri? requestUri = item.SelfUri();

        ArgumentException.ThrowIfMissingSelfLink(requestUri, nameof(item));

        return httpClient.GetAllowedHttpMethodsPossiblyMissingAsync(requestUri, cancellationToken);
    }

    /// <summary>
    /// Sends <see cref="HttpMethod.Options"/> to an entry's "SelfUri".
    /// </summary>
    /// <param name="httpClient">The HTTP client to use for this operation.</param>
    /// <param name="item">The OBDENIA Fusion Atom Syndication entry.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>A task object representing the asynchronous operation.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="httpClient"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentException"><paramref name="item"/> does not have a "SelfUri".</exception>
    /// <exception cref="HttpRequestExceptionWithStatus">The server returned an error.</exception>
    public static Task<IReadOnlyCollection<string>?> GetAllowedHttpMethodsAsync(
        this HttpClient httpClient,
        SyndicationItem item,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentNullException.ThrowIfNull(item);

        // Same self-link rule as the PossiblyMissing overload.
        Uri? requestUri = item.SelfUri();

        ArgumentException.ThrowIfMissingSelfLink(requestUri, nameof(item));

        return httpClient.GetAllowedHttpMethodsAsync(requestUri, cancellationToken);
    }

    #endregion

    #region PostEntryAsSyndicationItem* operations

    /// <summary>
    /// Sends <see cref="HttpMethod.Post"/> with an <see cref="SyndicationItem"/>  to the OBDENIA Fusion REST URI in the format : <c>https://host/{app}/{collection}</c>
    /// </summary>
    /// <param name="httpClient">The HTTP client to use for this operation.</param>
    /// <param name="item">The Atom Syndication entry to create.</param>
    /// <param name="collectionId">The OBDENIA Fusion collection identifier.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>A task object representing the asynchronous operation.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="httpClient"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="item"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentException"><paramref name="collectionId"/> is <see cref="Guid.Empty"/>.</exception>
    /// <exception cref="HttpRequestExceptionWithStatus">The server returned an error.</exception>
    public static Task<SyndicationItem?> PostEntryAsSyndicationItemAsync(
        this HttpClient httpClient,
        SyndicationItem item,
        Guid collectionId,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentNullException.ThrowIfNull(item);
        ArgumentException.ThrowIfEmptyGuid(collectionId);

        // The Guid becomes a relative collection URI resolved against BaseAddress, as in the feed
        // overloads.
        return httpClient.PostEntryAsSyndicationItemAsync(item, collectionId.ToString(), cancellationToken);
    }

    /// <summary>
    /// Sends <see cref="HttpMethod.Post"/> with an <see cref="SyndicationItem"/> to the specified URI.
    /// </summary>
    /// <param name="httpClient">The HTTP client to use for this operation.</param>
    /// <param name="item">The Atom Syndication entry to create.</param>
    /// <param name="collectionUri">The URI of the OBDENIA Fusion collection.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>A task object representing the asynchronous operation.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="httpClient"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="item"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="collectionUri"/> is <c>null</c>.</exception>
    /// <exception cref="HttpRequestExceptionWithStatus">The server returned an error.</exception>
    public static async Task<SyndicationItem?> PostEntryAsSyndicationItemAsync(
        this HttpClient httpClient,
        SyndicationItem item,
        string collectionUri,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentNullException.ThrowIfNull(item);
        ArgumentException.ThrowIfNullOrWhiteSpace(collectionUri);

        // Disposing the request at the end of the method also disposes this content, which happens
        // after the awaited send has finished.
        using var requestMessage = new HttpRequestMessage(HttpMethod.Post, collectionUri)
        {
            Content = new AtomEntryXmlContent(item),
        };

        return await httpClient
            .SendFromSyndicationItemAsync(requestMessage, cancellationToken)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Sends <see cref="HttpMethod.Post"/> with an <see cref="SyndicationItem"/> to the specified URI.
    /// </summary>
    /// <param name="httpClient">The HTTP client to use for this operation.</param>
    /// <param name="item">The Atom Syndication entry to create.</param>
    /// <param name="collectionUri">The URI of the OBDENIA Fusion collection.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>A task object representing the asynchronous operation.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="httpClient"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="item"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="collectionUri"/> is <c>null</c>.</exception>
    /// <exception cref="HttpRequestExceptionWithStatus">The server returned an error.</exception>
    public static async Task<SyndicationItem?> PostEntryAsSyndicationItemAsync(
        this HttpClient httpClient,
        SyndicationItem item,
        Uri collectionUri,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentNullException.ThrowIfNull(item);
        ArgumentNullException.ThrowIfNull(collectionUri);

        using var requestMessage = new HttpRequestMessage(HttpMethod.Post, collectionUri)
        {
            Content = new AtomEntryXmlContent(item),
        };

        return await httpClient
            .SendFromSyndicationItemAsync(requestMessage, cancellationToken)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// <para>Sends <see cref="HttpMethod.Post"/> with a <see cref="FusionEntryAndMediaContent">FusionEntryAndMediaContent</see>
    /// in <see cref="MultipartContent.Mixed(string)">MultipartContent.Mixed("-obdenia-media-")</see> format
    /// to the OBDENIA Fusion REST URI in the format : <c>https://host/{app}/{collection}</c>.</para>
    ///
    /// <para>IMPORTANT: You are responsible for closing/disposing the <paramref name="mediaStream"/> when complete.</para>
    /// </summary>
    /// <param name="httpClient">The HTTP client to use for this operation.</param>
    /// <param name="item">The feed entry to use as the metadata for the new entity.</param>
    /// <param name="mediaStream">The stream containing the media resource to create on the server referenced by the feed entry's first <see cref="SyndicationLink.RelationshipType"/> equal to "edit" (i.e. "EditUri").</param>
    /// <param name="mediaContentType">The MIME content-type to send to the server.  Must be a valid MIME content-type.</param>
    /// <param name="collectionId">The OBDENIA Fusion collection identifier.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>A task object representing the asynchronous operation.</returns>
    public static Task<SyndicationItem?> PostEntryAsSyndicationItemAsync(
        this HttpClient httpClient,
        SyndicationItem item,
        Stream mediaStream,
        string mediaContentType,
        Guid collectionId,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentNullException.ThrowIfNull(item);
        ArgumentNullException.ThrowIfNull(mediaStream);
        ArgumentException.ThrowIfNullOrWhiteSpace(mediaContentType);
        // Every argument is checked here before forwarding, so a bad collectionId fails before any
        // content object is built.
        ArgumentException.ThrowIfEmptyGuid(collectionId);

        return httpClient.PostEntryAsSyndicationItemAsync(
                                              item, mediaStream, mediaContentType,
                                              collectionId.ToString(), cancellationToken);
    }

    /// <summary>
    /// <para>Sends <see cref="HttpMethod.Post"/> with a <see cref="FusionEntryAndMediaContent">FusionEntryAndMediaContent</see>
    /// in <see cref="MultipartContent.Mixed(string)">MultipartContent.Mixed("-obdenia-media-")</see> format
    /// to the specified <paramref name="collectionUri"/>.</para>
    ///
    /// <para>IMPORTANT: You are responsible for closing/disposing the <paramref name="mediaStream"/> when complete.</para>
    /// </summary>
    /// <param name="httpClient">The HTTP client to use for this operation.</param>
    /// <param name="item">The feed entry to use as the metadata for the new entity.</param>
    /// <param name="mediaStream">The stream containing the media resource to create on the server referenced by the feed entry's first <see cref="SyndicationLink.RelationshipType"/> equal to "edit" (i.e. "EditUri").</param>
    /// <param name="mediaContentType">The MIME content-type to send to the server.  Must be a valid MIME content-type.</param>
    /// <param name="collectionUri">The URI of the collection to create the entry in and send the request to.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>A task object representing the asynchronous operation.</returns>
    public static async Task<SyndicationItem?> PostEntryAsSyndicationItemAsync(
        this HttpClient httpClient,
        SyndicationItem item,
        Stream mediaStream,
        string mediaContentType,
        string collectionUri,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentNullException.ThrowIfNull(item);
        ArgumentNullException.ThrowIfNull(mediaStream);
        ArgumentException.ThrowIfNullOrWhiteSpace(mediaContentType);
        ArgumentException.ThrowIfNullOrWhiteSpace(collectionUri);

        // The Atom entry is the first part and the media the second. The request and its content
        // are disposed only after the awaited send completes.
        using var requestMessage = new HttpRequestMessage(HttpMethod.Post, collectionUri)
        {
            Content = new FusionEntryAndMediaContent
                (
                    new AtomEntryXmlContent(item),
                    new MediaStreamContent(mediaStream, mediaContentType)
                ),
        };

        return await httpClient
            .SendFromSyndicationItemAsync(requestMessage, cancellationToken)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// <para>Sends <see cref="HttpMethod.Post"/> with a <see cref="FusionEntryAndMediaContent">FusionEntryAndMediaContent</see>
    /// in <see cref="MultipartContent.Mixed(string)">MultipartContent.Mixed("-obdenia-media-")</see> format
    /// to the specified <paramref name="collectionUri"/>.</para>
    ///
    /// <para>IMPORTANT: You are responsible for closing/disposing the <paramref name="mediaStream"/> when complete.</para>
    /// </summary>
    /// <param name="httpClient">The HTTP client to use for this operation.</param>
    /// <param name="item">The feed entry to use as the metadata for the new entity.</param>
    /// <param name="mediaStream">The stream containing the media resource to create on the server referenced by the feed entry's first <see cref="SyndicationLink.RelationshipType"/> equal to "edit" (i.e. "EditUri").</param>
    /// <param name="mediaContentType">The MIME content-type to send to the server.  Must be a valid MIME content-type.</param>
    /// <param name="collectionUri">The URI of the collection to create the entry in and send the request to.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>A task object representing the asynchronous operation.</returns>
    public static async Task<SyndicationItem?> PostEntryAsSyndicationItemAsync(
        this HttpClient httpClient,
        SyndicationItem item,
        Stream mediaStream,
        string mediaContentType,
        Uri collectionUri,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentNullException.ThrowIfNull(item);
        ArgumentNullException.ThrowIfNull(mediaStream);
        ArgumentException.ThrowIfNullOrWhiteSpace(mediaContentType);
        ArgumentNullException.ThrowIfNull(collectionUri);

        using var requestMessage = new HttpRequestMessage(HttpMethod.Post, collectionUri)
        {
            Content = new FusionEntryAndMediaContent
                (
                    new AtomEntryXmlContent(item),
                    new MediaStreamContent(mediaStream, mediaContentType)
                ),
        };

        return await httpClient
            .SendFromSyndicationItemAsync(requestMessage, cancellationToken)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Sends <see cref="HttpMethod.Post"/> with an <see cref="IFusionMediaContent">IFusionMediaContent</see>
    /// instance to the OBDENIA Fusion REST URI in the format: <c>https://host/{app}/collection</c>.
    /// </summary>
    /// <param name="httpClient">The HTTP client to use for this operation.</param>
    /// <param name="mediaStream">The stream containing the media resource to create on the server referenced by the feed entry's first <see cref="SyndicationLink.RelationshipType"/> equal to "edit" (i.e. "EditUri").</param>
    /// <param name="mediaContentType">The MIME content-type to send to the server.  Must be a valid MIME content-type.</param>
    /// <param name="collectionId">The OBDENIA Fusion collection identifier.</param>
    /// <param name="entryId">The OBDENIA Fusion entry identifier.</param>
    /// <param name="title">The value for the "OBDENIA-Fusion-Title" header in the response.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>A task object representing the asynchronous operation.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="httpClient"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="mediaStream"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentException"><paramref name="mediaContentType"/> is <c>null</c>, empty, or consists only of white-space characters.</exception>
    /// <exception cref="ArgumentException"><paramref name="collectionId"/> is <see cref="Guid.Empty"/>.</exception>
    /// <exception cref="ArgumentException"><paramref name="entryId"/> is <see cref="Guid.Empty"/>.</exception>
    public static Task<SyndicationItem?> PostEntryAsSyndicationItemAsync(
        this HttpClient httpClient,
        Stream mediaStream,
        string mediaContentType,
        Guid collectionId,
        Guid? entryId = null,
        string? title = null,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentNullException.ThrowIfNull(mediaStream);
        ArgumentException.ThrowIfNullOrWhiteSpace(mediaContentType);
        ArgumentException.ThrowIfEmptyGuid(collectionId);

        // entryId is optional and is checked only when given, so null is allowed but Guid.Empty is
        // rejected.
        if (entryId.HasValue) ArgumentException.ThrowIfEmptyGuid(entryId.Value, nameof(entryId));

        return httpClient.PostEntryAsSyndicationItemAsync(mediaStream, mediaContentType,
                                              collectionId.ToString(), entryId.ToString(), title, cancellationToken);
    }

    /// <summary>
    /// Sends <see cref="HttpMethod.Post"/> with an <see cref="IFusionMediaContent">IFusionMediaContent</see>
    /// instance to the specified URI.
    /// </summary>
    /// <param name="httpClient">The HTTP client to use for this operation.</param>
    /// <param name="mediaStream">The stream containing the media resource to create on the server referenced by the feed entry's first <see cref="SyndicationLink.RelationshipType"/> equal to "edit" (i.e. "EditUri").</param>
    /// <param name="mediaContentType">The MIME content-type to send to the server.  Must be a valid MIME content-type.</param>
    /// <param name="collectionUri">The URI of the collection to create a media entry in.</param>
    /// <param name="entryId">The OBDENIA Fusion entry identifier.</param>
    /// <param name="title">The value for the "OBDENIA-Fusion-Title" header in the response.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>A task object representing the asynchronous operation.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="httpClient"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="mediaStream"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="collectionUri"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentException"><paramref name="mediaContentType"/> is <c>null</c>, empty, or consists only of white-space characters.</exception>
    public static async Task<SyndicationItem?> PostEntryAsSyndicationItemAsync(
        this HttpClient httpClient,
        Stream mediaStream,
        string mediaContentType,
        string collectionUri,
        string? entryId = null,
        string? title = null,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentNullException.ThrowIfNull(mediaStream);
        ArgumentException.ThrowIfNullOrWhiteSpace(mediaContentType);
        ArgumentException.ThrowIfNullOrWhiteSpace(collectionUri);

        using var requestMessage = new HttpRequestMessage(HttpMethod.Post, collectionUri)
        {
            Content = new MediaStreamContent(mediaStream, mediaContentType),
        };

        // The Fusion headers are set on Content.Headers, so the content must already be assigned
        // when these calls run.
        requestMessage.Content.Headers.SetFusionIdHeader(entryId);
        requestMessage.Content.Headers.SetFusionTitleHeader(title);

        return await httpClient
            .SendFromSyndicationItemAsync(requestMessage, cancellationToken)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Sends <see cref="HttpMethod.Post"/> with an <see cref="IFusionMediaContent">IFusionMediaContent</see>
    /// instance to the specified URI.
    /// </summary>
    /// <param name="httpClient">The HTTP client to use for this operation.</param>
    /// <param name="mediaStream">The stream containing the media resource to create on the server referenced by the feed entry's first <see cref="SyndicationLink.RelationshipType"/> equal to "edit" (i.e. "EditUri").</param>
    /// <param name="mediaContentType">The MIME content-type to send to the server.  Must be a valid MIME content-type.</param>
    /// <param name="collectionUri">The URI of the collection to create a media entry in.</param>
    /// <param name="entryId">The OBDENIA Fusion entry identifier.</param>
    /// <param name="title">The value for the "OBDENIA-Fusion-Title" header in the response.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>A task object representing the asynchronous operation.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="httpClient"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="mediaStream"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="collectionUri"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentException"><paramref name="mediaContentType"/> is <c>null</c>, empty, or consists only of white-space characters.</exception>
    public static async Task<SyndicationItem?> PostEntryAsSyndicationItemAsync(
        this HttpClient httpClient,
        Stream mediaStream,
        string mediaContentType,
        Uri collectionUri,
        string? entryId = null,
        string? title = null,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentNullException.ThrowIfNull(mediaStream);
        ArgumentException.ThrowIfNullOrWhiteSpace(mediaContentType);
        ArgumentNullException.ThrowIfNull(collectionUri);

        using var requestMessage = new HttpRequestMessage(HttpMethod.Post, collectionUri)
        {
            Content = new MediaStreamContent(mediaStream, mediaContentType),
        };

        // The headers go on the content, not the request, so assigning Content in the initializer
        // must stay ahead of these calls.
        requestMessage.Content.Headers.SetFusionIdHeader(entryId);
        requestMessage.Content.Headers.SetFusionTitleHeader(title);

        return await httpClient
            .SendFromSyndicationItemAsync(requestMessage, cancellationToken)
            .ConfigureAwait(false);
    }

    #endregion

    #region PutEntryAsSyndicationItem* operations

    /// <summary>
    /// <para>Sends <see cref="HttpMethod.Put"/> with a <see cref="SyndicationItem"/> to the specified
    /// URI in the syndication item's <see cref="SyndicationLink.RelationshipType">RelationshipType</see>
    /// equal to "edit" and which is in the specified <see cref="Uri"/> format: <c>edit/{entryId}</c> or <c>edit/{entryId}.atom</c>.</para>
    ///
    /// <para>The value of the "<c>If-Match</c>" header is determined by reading the
    /// specified <paramref name="item"/> for the attribute "<c>OBDENIA-Fusion-ETag</c>" with
    /// its "<c>"value</c>" representing the entity-tag value.</para>
    /// </summary>
    /// <param name="httpClient">The HTTP client to use for this operation.</param>
    /// <param name="item">The Atom Syndication entry to create.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>A task object representing the asynchronous operation.</returns>
    /// <exception cref="HttpRequestExceptionWithStatus">The server returned an error.</exception>
    public static Task<SyndicationItem?> PutEntryAsSyndicationItemAsync(
        this HttpClient httpClient,
        SyndicationItem item,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentNullException.ThrowIfNull(item);

        // true: the item must carry an ETag, which is sent as If-Match.
        return httpClient.PutEntryAsSyndicationItemCoreAsync(item, true, cancellationToken);
    }

    /// <summary>
    /// <para>Sends <see cref="HttpMethod.Put"/> with a <see cref="SyndicationItem"/> to the specified
    /// URI in the syndication item's <see cref="SyndicationLink.RelationshipType">RelationshipType</see>
    /// equal to "edit" and which is in the specified <see cref="Uri"/> format: <c>edit/{entryId}</c> or <c>edit/{entryId}.atom</c>.</para>
    ///
    /// <para>The value of the "<c>If-Match</c>" header is determined by reading the
    /// specified <paramref name="item"/> for the attribute "<c>OBDENIA-Fusion-ETag</c>" with
    /// its "<c>"value</c>" representing the entity-tag value.</para>
    /// </summary>
    /// <param name="httpClient">The HTTP client to use for this operation.</param>
    /// <param name="item">The Atom Syndication entry to create.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>A task object representing the asynchronous operation.</returns>
    /// <exception cref="HttpRequestExceptionWithStatus">The server returned an error.</exception>
    public static Task<SyndicationItem?> PutEntryAsSyndicationItemUnconditionallyAsync(
        this HttpClient httpClient,
        SyndicationItem item,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentNullException.ThrowIfNull(item);

        // false: no If-Match header is sent, and an item without an ETag is accepted.
        return httpClient.PutEntryAsSyndicationItemCoreAsync(item, false, cancellationToken);
    }

    /// <summary>
    /// <para>Sends <see cref="HttpMethod.Put"/> with a <see cref="FusionEntryAndMediaContent">FusionEntryAndMediaContent</see>
    /// in <see cref="MultipartContent.Mixed(string)">MultipartContent.Mixed("-obdenia-media-")</see> format
    /// to the URI in the syndication item's <see cref="SyndicationLink.RelationshipType">RelationshipType</see>
    /// equal to "edit" and which is in the specified <see cref="Uri"/> format: <c>edit/{entryId}</c> or <c>edit/{entryId}.atom</c>.</para>
    ///
    /// <para>The value of the "<c>If-Match</c>" header is determined by reading the
    /// specified <paramref name="item"/> for the attribute "<c>OBDENIA-Fusion-ETag</c>" with
    /// its "<c>"value</c>" representing the entity-tag value.</para>
    ///
    /// <para>IMPORTANT: You are responsible for closing/disposing the <paramref name="mediaStream"/> when complete.</para>
    /// </summary>
    /// <param name="httpClient">The HTTP client to use for this operation.</param>
    /// <param name="item">The feed entry to use as the metadata for the new entity.</param>
    /// <param name="mediaStream">The stream containing the media resource to create on the server referenced by the feed entry's first <see cref="SyndicationLink.RelationshipType"/> equal to "edit" (i.e. "EditUri").</param>
    /// <param name="mediaContentType">The MIME content-type to send to the server.  Must be a valid MIME content-type.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>A task object representing the asynchronous operation.</returns>
    /// <exception cref="HttpRequestExceptionWithStatus">The server returned an error.</exception>
    public static Task<SyndicationItem?> PutEntryAsSyndicationItemAsync(
        this HttpClient httpClient,
        SyndicationItem item,
        Stream mediaStream,
        string mediaContentType,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentNullException.ThrowIfNull(item);
        ArgumentNullException.ThrowIfNull(mediaStream);
        ArgumentException.ThrowIfNullOrWhiteSpace(mediaContentType);

        // Entry plus media, with If-Match taken from the item's ETag.
        return httpClient.PutEntryAsSyndicationItemCoreAsync(
                                           item, mediaStream, mediaContentType,
                                           true, true, cancellationToken);
    }

    /// <summary>
    /// <para>Sends <see cref="HttpMethod.Put"/> with a <see cref="FusionEntryAndMediaContent">FusionEntryAndMediaContent</see>
    /// in <see cref="MultipartContent.Mixed(string)">MultipartContent.Mixed("-obdenia-media-")</see> format
    /// to the URI in the syndication item's <see cref="SyndicationLink.RelationshipType">RelationshipType</see>
    /// equal to "edit" and which is in the specified <see cref="Uri"/> format: <c>edit/{entryId}</c> or <c>edit/{entryId}.atom</c>.</para>
    ///
    /// <para>The "<c>If-Match</c>" header is not required nor used when calling this method.</para>
    ///
    /// <para>IMPORTANT: You are responsible for closing/disposing the <paramref name="mediaStream"/> when complete.</para>
    /// </summary>
    /// <param name="httpClient">The HTTP client to use for this operation.</param>
    /// <param name="item">The feed entry to use as the metadata for the new entity.</param>
    /// <param name="mediaStream">The stream containing the media resource to create on the server referenced by the feed entry's first <see cref="SyndicationLink.RelationshipType"/> equal to "edit" (i.e. "EditUri").</param>
    /// <param name="mediaContentType">The MIME content-type to send to the server.  Must be a valid MIME content-type.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>A task object representing the asynchronous operation.</returns>
    /// <exception cref="HttpRequestExceptionWithStatus">The server returned an error.</exception>
    public static Task<SyndicationItem?> PutEntryAsSyndicationItemUnconditionallyAsync(
        this HttpClient httpClient,
        SyndicationItem item,
        Stream mediaStream,
        string mediaContentType,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentNullException.ThrowIfNull(item);
        ArgumentNullException.ThrowIfNull(mediaStream);
        ArgumentException.ThrowIfNullOrWhiteSpace(mediaContentType);

        // Entry plus media, with no If-Match header.
        return httpClient.PutEntryAsSyndicationItemCoreAsync(
                                           item, mediaStream, mediaContentType,
                                           true, false, cancellationToken);
    }
    #endregion

    #region PutMediaAsSyndicationItem* operations

    /// <summary>
    /// <para>Sends <see cref="HttpMethod.Put"/> with a <see cref="IFusionMediaContent">IFusionMediaContent</see>
    /// to the URI in the syndication item's <see cref="SyndicationLink.RelationshipType">RelationshipType</see>
    /// equal to "edit" and which is in the specified <see cref="Uri"/> format: <c>edit/{entryId}</c> or <c>edit/{entryId}.atom</c>.</para>
    ///
    /// <para>The value of the "<c>If-Match</c>" header is determined by reading the
    /// specified <paramref name="item"/> for the attribute "<c>OBDENIA-Fusion-ETag</c>" with
    /// its "<c>"value</c>" representing the entity-tag value.</para>
    ///
    /// <para>The "Media-*" resource method is used when invoking this operation (i.e. <c>PUT /edit/{entryId}/media</c>)
    /// which will update only the media resource referenced by the "EditUri" and represented within the metadata
    /// feed entry's first <see cref="SyndicationLink.RelationshipType">RelationshipType</see> is equal to "edit".</para>
    ///
    /// <para>IMPORTANT: You are responsible for disposing the <paramref name="mediaStream"/> when complete.</para>
    /// </summary>
    /// <param name="httpClient">The HTTP client to use for this operation.</param>
    /// <param name="item">The feed entry to use as the metadata for the new entity.</param>
    /// <param name="mediaStream">The stream containing the media resource to create on the server referenced by the feed entry's first <see cref="SyndicationLink.RelationshipType"/> equal to "edit" (i.e. "EditUri").</param>
    /// <param name="mediaContentType">The MIME content-type to send to the server.  Must be a valid MIME content-type.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>A task object representing the asynchronous operation.</returns>
    /// <exception cref="HttpRequestExceptionWithStatus">The server returned an error.</exception>
    public static Task<SyndicationItem?> PutMediaAsSyndicationItemAsync(
        this HttpClient httpClient,
        SyndicationItem item,
        Stream mediaStream,
        string mediaContentType,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentNullException.ThrowIfNull(item);
        ArgumentNullException.ThrowIfNull(mediaStream);
        ArgumentException.ThrowIfNullOrWhiteSpace(mediaContentType);

        // Media only, with If-Match; the Atom entry is used only for its links and ETag and is not
        // sent.
        return httpClient.PutEntryAsSyndicationItemCoreAsync(
                                           item, mediaStream, mediaContentType,
                                           false, true, cancellationToken);
    }

    /// <summary>
    /// <para>Sends <see cref="HttpMethod.Put"/> with a <see cref="IFusionMediaContent">IFusionMediaContent</see>
    /// to the URI in the syndication item's <see cref="SyndicationLink.RelationshipType">RelationshipType</see>
    /// equal to "edit" and which is in the specified <see cref="Uri"/> format: <c>edit/{entryId}</c> or <c>edit/{entryId}.atom</c>.</para>
    ///
    /// <para>The "<c>If-Match</c>" header is not required nor used when calling this method.</para>
    ///
    /// <para>The "Media-*" resource method is used when invoking this operation (i.e. <c>PUT /edit/{entryId}/media</c>)
    /// which will update only the media resource referenced by the "EditUri" and represented within the metadata
    /// feed entry's first <see cref="SyndicationLink.RelationshipType">RelationshipType</see> is equal to "edit".</para>
    ///
    /// <para>IMPORTANT: You are responsible for closing/disposing the <paramref name="mediaStream"/> when complete.</para>
    /// </summary>
    /// <param name="httpClient">The HTTP client to use for this operation.</param>
    /// <param name="item">The feed entry to use as the metadata for the new entity.</param>
    /// <param name="mediaStream">The stream containing the media resource to create on the server referenced by the feed entry's first <see cref="SyndicationLink.RelationshipType"/> equal to "edit" (i.e. "EditUri").</param>
    /// <param name="mediaContentType">The MIME content-type to send to the server.  Must be a valid MIME content-type.</param>
    /// <param name="cancellationToken">The cancellation token to use.</param>
    /// <returns>A task object representing the asynchronous operation.</returns>
    /// <exception cref="HttpRequestExceptionWithStatus">The server returned an error.</exception>
    public static Task<SyndicationItem?> PutMediaAsSyndicationItemUnconditionallyAsync(
        this HttpClient httpClient,
        SyndicationItem item,
        Stream mediaStream,
        string mediaContentType,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpClient);
        ArgumentNullException.ThrowIfNull(item);
        ArgumentNullException.ThrowIfNull(mediaStream);
        ArgumentException.ThrowIfNullOrWhiteSpace(mediaContentType);

        // Media only, with no If-Match header; the entry is used only for its edit-media link.
        return httpClient.PutEntryAsSyndicationItemCoreAsync(
                                           item, mediaStream, mediaContentType,
                                           false, false, cancellationToken);
    }

    #endregion

    #region Helpers

    /// <summary>
    /// This private helper does no null checks of its own. Every caller has already checked
    /// httpClient and item.
    /// </summary>
    private static async Task<SyndicationItem?> PutEntryAsSyndicationItemCoreAsync(
        this HttpClient httpClient,
        SyndicationItem item,
        bool includeIfMatchETagHeader,
        CancellationToken cancellationToken = default)
    {
        // Entry-only updates go to the edit link; the media overload below sends to the edit-media
        // link instead.
        Uri? requestUri = item.EditUri();

        // An entry without an edit link fails here with ArgumentException, before any request or
        // If-Match header is built.
        ArgumentException.ThrowIfMissingEditLink(requestUri, nameof(item));

        using var requestMessage = new HttpRequestMessage(HttpMethod.Put, requestUri)
        {
            Content = new AtomEntryXmlContent(item),
        };

        // The ETag is read only for conditional updates, so the unconditional callers may pass an
        // entry that has none.
        if (includeIfMatchETagHeader)
        {
            string? etag = item.ETag();
            ArgumentException.ThrowIfMissingETagAttribute(etag, nameof(item));
            // The null-forgiving operator relies on the check above throwing when the ETag is
            // missing. The single-argument EntityTagHeaderValue constructor requires a quoted
            // string such as "\"abc\"". A stored value without the surrounding quotes makes it
            // throw FormatException before anything is sent.
            requestMessage.Headers.IfMatch.Add(new System.Net.Http.Headers.EntityTagHeaderValue(etag!));
        }

        return await httpClient
            .SendFromSyndicationItemAsync(requestMessage, cancellationToken)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// This private helper serves four public methods. updateEntryAndMedia chooses between media
    /// only and entry plus media, and includeIfMatchETagHeader chooses between conditional and
    /// unconditional. The callers have already checked all arguments.
    /// </summary>
    private static async Task<SyndicationItem?> PutEntryAsSyndicationItemCoreAsync(
        this HttpClient httpClient,
        SyndicationItem item,
        Stream mediaStream,
        string mediaContentType,
        bool updateEntryAndMedia,
        bool includeIfMatchETagHeader,
        CancellationToken cancellationToken = default)
    {
        // Both variants send to the edit-media link, whether or not the Atom entry travels with
        // the media.
        Uri? requestUri = item.EditMediaUri();

        // An entry without an edit-media link fails here, before the stream is wrapped in any
        // content.
        ArgumentException.ThrowIfMissingEditMediaLink(requestUri, nameof(item));

        // false sends the raw media stream alone. true builds a two-part body with the Atom entry
        // first and the media second.
        using var requestMessage = new HttpRequestMessage(HttpMethod.Put, requestUri)
        {
            Content = updateEntryAndMedia is false
                ? new MediaStreamContent(mediaStream, mediaContentType)
                : new FusionEntryAndMediaContent
                (
                    new AtomEntryXmlContent(item),
                    new MediaStreamContent(mediaStream, mediaContentType)
                ),
        };

        // As in the entry-only helper, the ETag is required only for conditional updates.
        if (includeIfMatchETagHeader)
        {
            string? etag = item.ETag();
            ArgumentException.ThrowIfMissingETagAttribute(etag, nameof(item));
            // The quoted-string rule of EntityTagHeaderValue applies here too, so an unquoted
            // stored ETag throws FormatException.
            requestMessage.Headers.IfMatch.Add(new System.Net.Http.Headers.EntityTagHeaderValue(etag!));
        }

        return await httpClient
            .SendFromSyndicationItemAsync(requestMessage, cancellationToken)
            .ConfigureAwait(false);
    }

    #endregion
}
