using System.IO;
using Privifen.ServicePlatform.Http.Internal;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Privifen.ServicePlatform.Http;

/// <summary>A <see cref="StreamContent"/> for media with a test to ensure you pass a stream to a resource that supports it.</summary>
public class MediaStreamContent : StreamContent
{
    public MediaStreamContent(Stream content, string contentType)
        : base(content)
    {
        this.Initialize(content, contentType);
    }

    public MediaStreamContent(Stream content, string contentType, int bufferSize)
        : base(content, bufferSize)
    {
        this.Initialize(content, contentType);
    }

    private void Initialize(Stream content, string contentType)
    {
        content.ThrowIfNull(nameof(content));
        contentType.ThrowIfNullOrWhiteSpace(nameof(contentType));

        // Fusion isn't happy with a non-seekable stream at position 0 where position equals length (i.e. an empty stream).
        // We don't have an immediate use case for creating MediaStreamContents with non-seekable input streams, so do this.
        if (content.CanSeek && content.Position != 0 && content.Position == content.Length)
        {
            // Only a seekable stream already at its end, with data before it, is rewound. For
            // example, Position 100 of Length 100 becomes 0, while a stream at 40 of 100, or an
            // empty one, keeps its position.
            content.Position = 0;
        }

        // Parse throws FormatException for a malformed content type.
        this.Headers.ContentType = MediaTypeHeaderValue.Parse(contentType);
    }
}
