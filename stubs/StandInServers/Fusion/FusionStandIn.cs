// Stands in for the Fusion server: its public files, where the certificate authority that signs
// the emulator's servers is published for devices to download, and its private Atom store
// (pub/private/, FusionStore.cs) as Identity.Authentication's FusionClient and ServicePlatform.Http's calls use it, for bearer tokens
// of the identity stand-in with the Fusion resource: GET, PUT, DELETE and OPTIONS of an entry at
// {id}.atom, GET and PUT of its media at {id}.media (a PUT whose If-Match is not the entry's etag
// is refused with 412), and GET (a page of its feed), POST (an Atom entry, an entry and its media
// as multipart, or media alone with X-Fusion-Id and Slug) and OPTIONS of a collection.
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Linq;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Net.Http.Headers;
using StandInServers.Identity;

namespace StandInServers.Fusion;

public static class FusionStandIn
{
    private const string EntryType = "application/atom+xml;type=entry";
    private const string FusionResource = TokenIssuer.ResourcePrefix + "fusion";

    public static RouteGroupBuilder MapFusionStandIn(this IEndpointRouteBuilder app, X509Certificate2 authority)
    {
        var group = app.MapGroup("");

        // The root that devices of the emulator trust its servers by.
        group.MapGet("pub/public/b666dddb-a1fd-402c-a093-fa27778aa3a6.crt", () =>
            Results.Text(authority.ExportCertificatePem(), "application/x-pem-file"));

        var store = new FusionStore(Path.Combine(AppContext.BaseDirectory, "Fusion", "users.json"));
        RouteGroupBuilder atom = group.MapGroup("pub/private").AddEndpointFilter(RequireFusionTokenAsync);

        atom.MapGet("{id:guid}.atom", (Guid id, HttpRequest request) =>
            store.Render(id, BaseOf(request)) is { } entry ? Entry(entry) : Results.NotFound());
        atom.MapPut("{id:guid}.atom", async (Guid id, HttpRequest request) =>
        {
            (XElement? entryXml, _, _) = await ReadAsync(request);
            return entryXml is null
                ? Results.BadRequest("An Atom entry is required.")
                : Updated(store.Update(id, request.Headers.IfMatch.ToString(), entryXml, null, null, BaseOf(request)));
        });
        atom.MapDelete("{id:guid}.atom", (Guid id) => store.Remove(id) ? Results.NoContent() : Results.NotFound());
        atom.MapMethods("{id:guid}.atom", [HttpMethods.Options], (Guid id, HttpRequest request, HttpResponse response) =>
            store.Render(id, BaseOf(request)) is null ? Results.NotFound() : Allow(response, "GET, PUT, DELETE, OPTIONS"));

        atom.MapGet("{id:guid}.media", (Guid id) =>
            store.Media(id, out string? mediaType) is { } media ? Results.File(media, mediaType) : Results.NotFound());
        atom.MapPut("{id:guid}.media", async (Guid id, HttpRequest request) =>
        {
            (XElement? entryXml, byte[]? media, string? mediaType) = await ReadAsync(request);
            return media is null
                ? Results.BadRequest("Media is required.")
                : Updated(store.Update(id, request.Headers.IfMatch.ToString(), entryXml, media, mediaType, BaseOf(request)));
        });

        atom.MapGet("{collection}", (string collection, HttpRequest request, int? page) =>
            Results.Text(store.Feed(collection, Math.Max(page ?? 1, 1), BaseOf(request)).ToString(), "application/atom+xml;type=feed"));
        atom.MapPost("{collection}", async (string collection, HttpRequest request) =>
        {
            (XElement? entryXml, byte[]? media, string? mediaType) = await ReadAsync(request);
            Guid? id = Guid.TryParse(request.Headers["X-Fusion-Id"], out Guid given) ? given : null;
            var elements = entryXml?.Elements().ToList() ?? [];
            if (entryXml is null && TitleOf(request.Headers["Slug"]) is { } title)
            {
                elements.Add(new XElement(FusionStore.Atom + "title", title));
            }

            FusionEntry? added = store.Add(collection, id, elements, media, mediaType);
            if (added is null)
            {
                return Results.Conflict($"Entry {id} exists.");
            }

            return Results.Text(store.Render(added, BaseOf(request)).ToString(), EntryType, statusCode: StatusCodes.Status201Created);
        });
        atom.MapMethods("{collection}", [HttpMethods.Options], (HttpResponse response) => Allow(response, "GET, POST, OPTIONS"));

        return group;
    }

    private static async ValueTask<object?> RequireFusionTokenAsync(EndpointFilterInvocationContext context, EndpointFilterDelegate next)
    {
        TokenIssuer issuer = context.HttpContext.RequestServices.GetRequiredService<TokenIssuer>();
        return await issuer.ValidateBearerAsync(context.HttpContext.Request, FusionResource) is null
            ? Results.Unauthorized()
            : await next(context);
    }

    /// <summary>Entries link to themselves at the address they were asked at.</summary>
    private static string BaseOf(HttpRequest request) => $"{request.Scheme}://{request.Host}{request.PathBase}/pub/private/";

    private static IResult Entry(XElement entry)
        => Results.Text(entry.ToString(), EntryType);

    private static IResult Updated((int Status, XElement? Entry) result)
        => result.Entry is null ? Results.StatusCode(result.Status) : Entry(result.Entry);

    private static IResult Allow(HttpResponse response, string methods)
    {
        response.Headers.Allow = methods;
        return Results.Ok();
    }

    /// <summary>
    /// The Atom entry and the media of the body: an entry, an entry and its media as the two parts
    /// of a multipart body, or media alone.
    /// </summary>
    private static async Task<(XElement? Entry, byte[]? Media, string? MediaType)> ReadAsync(HttpRequest request)
    {
        if (MediaTypeHeaderValue.TryParse(request.ContentType, out var type) && type.MediaType.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase))
        {
            XElement? entry = null;
            byte[]? media = null;
            string? mediaType = null;
            var reader = new MultipartReader(HeaderUtilities.RemoveQuotes(type.Boundary).ToString(), request.Body);
            while (await reader.ReadNextSectionAsync() is { } section)
            {
                if (IsAtom(section.ContentType))
                {
                    entry = await XElement.LoadAsync(section.Body, LoadOptions.None, default);
                }
                else
                {
                    using var buffer = new MemoryStream();
                    await section.Body.CopyToAsync(buffer);
                    (media, mediaType) = (buffer.ToArray(), section.ContentType);
                }
            }

            return (entry, media, mediaType);
        }

        if (IsAtom(request.ContentType))
        {
            return (await XElement.LoadAsync(request.Body, LoadOptions.None, default), null, null);
        }

        using var body = new MemoryStream();
        await request.Body.CopyToAsync(body);
        return (null, body.ToArray(), request.ContentType ?? "application/octet-stream");
    }

    private static bool IsAtom(string? contentType) => contentType?.StartsWith("application/atom+xml", StringComparison.OrdinalIgnoreCase) ?? false;

    /// <summary>The title a Slug carries, plain or as the RFC 2047 UTF-8 base64 word ServicePlatform.Http sends.</summary>
    private static string? TitleOf(string? slug)
        => slug?.Split('?') is ["=", _, "b" or "B", var word, "="]
            ? Encoding.UTF8.GetString(Convert.FromBase64String(word))
            : string.IsNullOrWhiteSpace(slug) ? null : Uri.UnescapeDataString(slug);
}
