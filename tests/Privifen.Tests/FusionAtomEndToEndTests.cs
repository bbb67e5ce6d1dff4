using System.Net;
using System.Text;
using System.Xml.Linq;
using Microsoft.Extensions.DependencyInjection;
using Privifen.Identity.Communication.Authentication;
using Privifen.ServicePlatform.Http;
using static Privifen.Tests.IdentityStandInFixture;

namespace Privifen.Tests;

/// <summary>ServicePlatform.Http's calls that AtomHttpTests leaves out, end to end against the Fusion stand-in with a Fusion token from Identity.Communication.</summary>
[Collection(IdentityStandInCollection.Name)]
public class FusionAtomEndToEndTests(IdentityStandInFixture standIn)
{
    private static readonly XNamespace Atom = "http://www.w3.org/2005/Atom";

    /// <summary>
    /// Wraps text as a UTF-8 stream for the media upload calls.
    /// </summary>
    private static MemoryStream Text(string text) => new(Encoding.UTF8.GetBytes(text));

    /// <summary>
    /// The media URL is the src attribute of the entry's content element.
    /// </summary>
    private static string Media(XDocument entry) => entry.Root!.Element(Atom + "content")!.Attribute("src")!.Value;

    [Fact]
    public async Task Entries_with_media_are_posted_put_by_their_etag_offered_and_deleted()
    {
        await using var app = await standIn.StartAppAsync(b => b.Services
            .AddObdeniaCommunication((o, _) => { o.Authentication.AppId = AppId; o.Authentication.AppSecret = AppSecret; })
            .AddObdeniaHttpClient("fusion", (o, _) =>
            {
                o.AuthType = IdentityCommunicationAuthType.ClientCredentialsToken;
                o.Resource = "fusion";
                o.ConfigureClient = client => client.BaseAddress = new Uri(standIn.Authority + "pub/private/");
            }), _ => { });
        HttpClient fusion = app.Services.GetRequiredService<IHttpClientFactory>().CreateClient("fusion");
        string collection = Guid.NewGuid().ToString();
        var id = Guid.NewGuid();

        var entry = await fusion.PostEntryAsXDocumentAsync(new XDocument(new XElement(Atom + "entry", new XElement(Atom + "title", "with media"))), Text("first"), "text/plain", collection);
        // The media-only post gives its own id and title; the id comes back as urn:uuid: followed
        // by the guid, and the accented title must come back unchanged.
        var mediaOnly = await fusion.PostEntryAsXDocumentAsync(Text("second"), "text/plain", collection, id.ToString(), "Été");

        Assert.Equal("with media", entry.Root!.Element(Atom + "title")!.Value);
        Assert.Equal("first", await fusion.GetStringAsync(Media(entry)));
        Assert.Equal(($"urn:uuid:{id}", "Été"), (mediaOnly.Root!.Element(Atom + "id")!.Value, mediaOnly.Root.Element(Atom + "title")!.Value));
        Assert.Equal("second", await fusion.GetStringAsync(Media(mediaOnly)));

        var updated = await fusion.PutEntryAsXDocumentAsync(entry, Text("changed"), "text/plain");
        // entry still carries its etag from before the update, so this media put is refused with
        // 412 Precondition Failed.
        var stale = await Assert.ThrowsAsync<DetailedHttpRequestException>(() => fusion.PutMediaAsXDocumentAsync(entry, Text("stale"), "text/plain"));

        Assert.Equal("changed", await fusion.GetStringAsync(Media(updated)));
        Assert.Equal(HttpStatusCode.PreconditionFailed, stale.StatusCode);
        Assert.Equal(["GET", "PUT", "DELETE", "OPTIONS"], await fusion.GetAllowedHttpMethodsAsync(updated));

        await fusion.DeleteEntryAsync(updated);

        // Once the entry is deleted, the possibly-missing call returns an empty list instead of
        // throwing.
        Assert.Empty((await fusion.GetAllowedHttpMethodsPossiblyMissingAsync(updated))!);
    }
}
