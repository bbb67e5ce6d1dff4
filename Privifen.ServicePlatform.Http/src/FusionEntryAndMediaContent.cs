using System.Net.Http;
using Privifen.ServicePlatform.Http.Internal;

namespace Privifen.ServicePlatform.Http;

/// <summary>An <see cref="HttpContent"/> that contains two parts: first an Atom entry, then the associated media.</summary>
public class FusionEntryAndMediaContent : MultipartFormDataContent
{
    /// <remarks>Must be unique so that HTTP form serializer registers unique boundary for each part.</remarks>
    private const string EntryPartName = "entry";
    private const string MediaPartName = "file";

    public FusionEntryAndMediaContent(AtomEntryXmlContent entryContent, MediaStreamContent mediaContent)
    {
        entryContent.ThrowIfNull(nameof(entryContent));
        mediaContent.ThrowIfNull(nameof(mediaContent));

        // Parts are written in the order added, so the entry must be added before the media to
        // keep the entry-then-media layout.
        this.Add(entryContent, EntryPartName);
        this.Add(mediaContent, MediaPartName);
    }
}
