/*
 * Serializes one Atom entry as HTTP content, either from a SyndicationItem written in Atom 1.0
 * form or from a prepared XDocument. Each constructor fills exactly one of the two source fields
 * and sets the shared entry content type. The sync and async serialize overrides then write
 * whichever source is set, checking the item first.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.ServiceModel.Syndication;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;

namespace Privifen.ServicePlatform.Http;

/// <summary>Quick and dirty Atom SyndicationItem content serializer.</summary>
public class AtomEntryXmlContent : HttpContent
{
    /// <summary>Atom entry content type.</summary>
    private static readonly MediaTypeHeaderValue ContentType = MediaTypeHeaderValue.Parse("application/atom+xml;type=entry");
    /// <summary>
    /// Only one of these two fields is set, depending on which constructor ran; the other stays
    /// null.
    /// </summary>
    private readonly SyndicationItem entryItem;
    private readonly XDocument entryXml;

    public AtomEntryXmlContent(SyndicationItem entryItem)
    {
        this.entryItem = entryItem ?? throw new ArgumentNullException(nameof(entryItem));
        this.Headers.ContentType = ContentType;
    }

    public AtomEntryXmlContent(XDocument entryXml)
    {
        this.entryXml = entryXml ?? throw new ArgumentNullException(nameof(entryXml));
        this.Headers.ContentType = ContentType;
    }

    /// <summary>
    /// Reporting the length as unknown means no Content-Length is precomputed and the body is
    /// written only when the request is sent.
    /// </summary>
    protected override bool TryComputeLength(out long length)
    {
        length = 0;
        return false; // Can't compute length without serializing, but can't serialize yet...
    }

    /// <summary>
    /// Forwards with CancellationToken.None so both async overloads share one implementation.
    /// </summary>
    protected override Task SerializeToStreamAsync(Stream stream, TransportContext context) => this.SerializeToStreamAsync(stream, context, CancellationToken.None);

    protected override Task SerializeToStreamAsync(Stream stream, TransportContext context, CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();

        if (this.entryItem is not null)
        {
            // Disposing the writer flushes its buffered XML into the stream before returning, so
            // no output is left unwritten.
            using (XmlWriter xmlWriter = XmlWriter.Create(stream))
            {
                this.entryItem.SaveAsAtom10(xmlWriter);
            }
            // The item is written synchronously, so cancellation is checked only once, before
            // writing starts.
            return Task.CompletedTask;
        }
        else if (this.entryXml is not null)
        {
            return this.entryXml.SaveAsync(stream, SaveOptions.None, cancellationToken);
        }
        else
        {
            throw new InvalidOperationException($"Either {nameof(this.entryItem)} or {nameof(this.entryXml)} must be set.");
        }
    }

    /// <summary>
    /// Synchronous path that mirrors the async branch order: the item is checked first, then the
    /// document.
    /// </summary>
    protected override void SerializeToStream(Stream stream, TransportContext context, CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();

        if (this.entryItem is not null)
        {
            using (XmlWriter xmlWriter = XmlWriter.Create(stream))
            {
                this.entryItem.SaveAsAtom10(xmlWriter);
            }
        }
        else if (this.entryXml is not null)
        {
            this.entryXml.Save(stream, SaveOptions.None);
        }
        else
        {
            throw new InvalidOperationException($"Either {nameof(this.entryItem)} or {nameof(this.entryXml)} must be set.");
        }
    }
}
