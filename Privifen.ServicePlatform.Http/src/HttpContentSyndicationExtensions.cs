/*
 * Reads an HTTP body as a stream and parses it as a single syndication item or a whole feed, with
 * one method for each. Each method parses on a thread-pool task and then waits for that task under
 * the caller's cancellation token.
 */
using System.Net.Http;
using System.ServiceModel.Syndication;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Privifen.ServicePlatform.Http.Internal;

namespace Privifen.ServicePlatform.Http;

/// <summary>
/// Extensions for <see cref="HttpContent"/> to handle Syndication content.
/// </summary>
public static class HttpContentSyndicationExtensions
{
    public static async Task<SyndicationItem> ReadAsSyndicationItemAsync(this HttpContent content, CancellationToken cancellationToken = default)
    {
        content.ThrowIfNull();

        var contentStream = await content.ReadAsStreamAsync(cancellationToken).ConfigureAwait(false);
        // On a normal finish the stream is disposed only after the awaited parse has returned.
        using (contentStream)
        {
            // The Load calls are synchronous, so they run through Task.Run and do not block the
            // calling thread.
            var syndicationItemTask = Task.Run(() =>
            {
                using (var xmlReader = XmlReader.Create(contentStream))
                {
                    return SyndicationItem.Load(xmlReader);
                }
            });
            syndicationItemTask.AttachExceptionObservationContinuation();
            // Cancellation ends only this wait; the running Load call is not stopped.
            return await syndicationItemTask.WaitAsync(cancellationToken).ConfigureAwait(false);
        }
    }

    public static async Task<SyndicationFeed> ReadAsSyndicationFeedAsync(this HttpContent content, CancellationToken cancellationToken = default)
    {
        content.ThrowIfNull();

        var contentStream = await content.ReadAsStreamAsync(cancellationToken).ConfigureAwait(false);
        using (contentStream)
        {
            // Same flow as the item reader, but it loads a whole feed.
            var syndicationFeedTask = Task.Run(() =>
            {
                using (var xmlReader = XmlReader.Create(contentStream))
                {
                    return SyndicationFeed.Load(xmlReader);
                }
            });
            syndicationFeedTask.AttachExceptionObservationContinuation();
            return await syndicationFeedTask.WaitAsync(cancellationToken).ConfigureAwait(false);
        }
    }
}
