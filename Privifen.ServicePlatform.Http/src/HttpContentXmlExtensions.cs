using System.Xml.Linq;
using Privifen.ServicePlatform.Http.Internal;

namespace Privifen.ServicePlatform.Http;

/// <summary>
/// Provides extension methods for working with XML and <see cref="HttpContent"/>.
/// </summary>
[CLSCompliant(false)]
public static class HttpContentXmlExtensions
{
    /// <summary>
    /// Creates an <see cref="XDocument"/> for the specified content asynchronously.
    /// </summary>
    /// <remarks>
    /// The <see cref="HttpContent.ReadAsStreamAsync(CancellationToken)"/> method will be called in order to retrieve the XML from the content.
    /// </remarks>
    /// <param name="content">The content from which to create the XML.</param>
    /// <param name="cancellationToken">The <see cref="CancellationToken"/> that can be used by other objects or threads to receive notice of cancellation.</param>
    /// <returns>The task that represents the asynchronous operation.</returns>
    /// <exception cref="ArgumentNullException">The <paramref name="content"/> is <see langword="null"/>.</exception>
    /// <exception cref="OperationCanceledException">The task was canceled.</exception>
    public static async Task<XDocument> ReadAsXDocumentAsync(this HttpContent content,
        CancellationToken cancellationToken = default)
    {
        // Checked before any read, so a null content fails with the parameter name rather than
        // with a NullReferenceException.
        ArgumentNullExceptionExtensions.ThrowIfNull(content, nameof(content));

        // The stream is disposed when this method exits, whether the load completed, faulted or
        // the wait was cancelled.
        using var contentStream = await content.ReadAsStreamAsync(cancellationToken).ConfigureAwait(false);
        var loadXDocumentTask = XDocument.LoadAsync(contentStream, LoadOptions.None, cancellationToken);

        // WaitAsync can end on cancellation while the load is still running. Attaching the
        // continuation first means a later fault of that abandoned load is still observed.
        loadXDocumentTask.AttachExceptionObservationContinuation();

        return await loadXDocumentTask.WaitAsync(cancellationToken).ConfigureAwait(false);
    }
}
