/*
 * Drives the Atom HTTP extension methods on HttpClient against a TestHandler. The handler answers
 * each request through a function and keeps the requests it saw, so each test checks both the
 * returned document and what was sent. Entry and Feed build the XML that comes back. Each entry
 * carries self and edit links under the client's base address, and a feed may carry a next link.
 */
using System.Net;
using System.Xml.Linq;
using Privifen.ServicePlatform.Http;

namespace Privifen.Tests;

public class AtomHttpTests
{
    private static readonly XNamespace Atom = "http://www.w3.org/2005/Atom";
    private static readonly XNamespace Fusion = "http://standards.privifen.com/2009/fusion";
    private const string EntryType = "application/atom+xml";

    /// <summary>
    /// When an etag is given it becomes a fusion:etag attribute; a null etag leaves the attribute
    /// out, since XElement skips null content.
    /// </summary>
    private static XDocument Entry(string id, string? etag = null) => new(new XElement(Atom + "entry",
        etag is null ? null : new XAttribute(Fusion + "etag", etag),
        new XElement(Atom + "id", id),
        new XElement(Atom + "link", new XAttribute("rel", "self"), new XAttribute("href", $"http://fusion.test/c/{id}.atom")),
        new XElement(Atom + "link", new XAttribute("rel", "edit"), new XAttribute("href", $"http://fusion.test/c/{id}.atom"))));

    /// <summary>
    /// Each id becomes a full entry; a null next leaves the feed without a next link, which is what
    /// ends paging.
    /// </summary>
    private static string Feed(string? next, params string[] ids) => new XDocument(new XElement(Atom + "feed",
        new XElement(Atom + "id", "feed"),
        next is null ? null : new XElement(Atom + "link", new XAttribute("rel", "next"), new XAttribute("href", next)),
        ids.Select(id => Entry(id).Root))).ToString();

    private static (HttpClient, TestHandler) Client(Func<HttpRequestMessage, HttpResponseMessage> answer)
    {
        var handler = new TestHandler(answer);
        return (new HttpClient(handler) { BaseAddress = new Uri("http://fusion.test/c/") }, handler);
    }

    [Fact]
    public async Task Get_entry_reads_it_and_a_missing_one_is_null()
    {
        var id = Guid.NewGuid();
        // Only a path ending in this id's .atom file gets an entry; any other id gets 404, which
        // the possibly-missing call turns into null and the plain call into an
        // HttpRequestException.
        var (client, handler) = Client(r => r.RequestUri!.AbsolutePath.EndsWith($"{id}.atom")
            ? TestHandler.Text(Entry(id.ToString()).ToString(), EntryType)
            : new HttpResponseMessage(HttpStatusCode.NotFound));

        var entry = await client.GetFromXDocumentAsync(id);
        var missing = await client.GetFromXDocumentPossiblyMissingAsync(Guid.NewGuid());

        Assert.Equal(id.ToString(), entry.Root!.Element(Atom + "id")!.Value);
        Assert.Null(missing);
        await Assert.ThrowsAnyAsync<HttpRequestException>(() => client.GetFromXDocumentAsync(Guid.NewGuid()));
    }

    [Fact]
    public async Task Get_all_follows_next_links_through_every_page()
    {
        // The first request has no query and gets page one, with a next link to ?page=2; the
        // follow-up carries that query and gets the last page, so three ids arrive from two
        // requests.
        var (client, handler) = Client(r => TestHandler.Text(r.RequestUri!.Query == ""
            ? Feed("http://fusion.test/c/items?page=2", "a", "b")
            : Feed(null, "c"), EntryType));

        var ids = new List<string>();
        await foreach (var entry in client.GetFromXDocumentFeedAllAsync("items"))
            ids.Add(entry.Root!.Element(Atom + "id")!.Value);

        Assert.Equal(new[] { "a", "b", "c" }, ids);
        Assert.Equal(2, handler.Requests.Count);
    }

    [Fact]
    public async Task Post_entry_sends_it_as_atom_to_the_collection()
    {
        string? sent = null;
        var (client, handler) = Client(r =>
        {
            // Keeps the posted body's text so the test can check that the draft entry is what went
            // out.
            sent = r.Content!.ReadAsStringAsync().Result;
            return TestHandler.Text(Entry("new", "\"1\"").ToString(), EntryType, HttpStatusCode.Created);
        });

        var created = await client.PostEntryAsXDocumentAsync(Entry("draft"), "items");

        Assert.Equal(HttpMethod.Post, handler.Requests[0].Method);
        Assert.Equal("http://fusion.test/c/items", handler.Requests[0].RequestUri!.ToString());
        Assert.Equal("application/atom+xml", handler.Requests[0].Content!.Headers.ContentType!.MediaType);
        Assert.Contains("draft", sent);
        Assert.Equal("new", created.Root!.Element(Atom + "id")!.Value);
    }

    [Fact]
    public async Task Put_entry_sends_if_match_from_its_etag_and_refuses_one_without()
    {
        // Every PUT is answered with entry e1 at etag "2", so the returned etag shows the server's
        // reply rather than the "1" that was sent.
        var (client, handler) = Client(r => TestHandler.Text(Entry("e1", "\"2\"").ToString(), EntryType));

        var updated = await client.PutEntryAsXDocumentAsync(Entry("e1", "\"1\""));

        Assert.Equal(HttpMethod.Put, handler.Requests[0].Method);
        Assert.Equal("http://fusion.test/c/e1.atom", handler.Requests[0].RequestUri!.ToString());
        Assert.Equal("\"1\"", handler.Requests[0].Headers.IfMatch.Single().Tag);
        Assert.Equal("\"2\"", updated.Root!.Attribute(Fusion + "etag")!.Value);
        // An entry without a fusion:etag has nothing to put in If-Match, so the call is refused,
        // naming the entryXml parameter.
        var error = await Assert.ThrowsAsync<ArgumentException>(() => client.PutEntryAsXDocumentAsync(Entry("e1")));
        Assert.Equal("entryXml", error.ParamName);
    }

    [Fact]
    public async Task Delete_entry_goes_to_its_edit_link()
    {
        var (client, handler) = Client(r => new HttpResponseMessage(HttpStatusCode.NoContent));

        await client.DeleteEntryAsync(Entry("gone"));

        Assert.Equal(HttpMethod.Delete, handler.Requests[0].Method);
        Assert.Equal("http://fusion.test/c/gone.atom", handler.Requests[0].RequestUri!.ToString());
    }

    [Fact]
    public async Task Argument_checks_name_the_parameter()
    {
        // Any request that got through would be answered 200, so each exception below comes from
        // an argument check.
        var (client, _) = Client(r => new HttpResponseMessage(HttpStatusCode.OK));

        var emptyId = await Assert.ThrowsAsync<ArgumentException>(() => client.GetFromXDocumentAsync(Guid.Empty));
        // Guid.Empty is refused by both the entry call and the feed call, and each names its own
        // parameter.
        var emptyCollection = await Assert.ThrowsAsync<ArgumentException>(() => client.GetFromSyndicationFeedAsync(Guid.Empty));
        var nullClient = await Assert.ThrowsAsync<ArgumentNullException>(() => ((HttpClient)null!).GetFromXDocumentAsync("x"));

        Assert.Equal("entryId", emptyId.ParamName);
        Assert.Equal("collectionId", emptyCollection.ParamName);
        Assert.Equal("httpClient", nullClient.ParamName);
    }
}
