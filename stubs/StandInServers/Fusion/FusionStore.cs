// Stands in for Fusion's private Atom store (pub/private/): entries kept in memory by id, each in
// a collection, with its version (the etag), the elements it was last posted or put with, and its
// media when it has some; seeded with the users of Fusion/users.json. Feeds come in pages of
// PageSize entries, so paging shows with few.
using System.Text.Json;
using System.Xml.Linq;

namespace StandInServers.Fusion;

/// <summary>
/// An entry as kept: what it was posted or put with, and what the store adds to it.
/// </summary>
public sealed class FusionEntry(Guid id, string collection)
{
    public Guid Id { get; } = id;

    public string Collection { get; } = collection;

    public int Version { get; set; } = 1;

    public DateTimeOffset Updated { get; set; } = DateTimeOffset.UtcNow;

    /// <summary>The entry's own elements, without the id, updated and links the store writes.</summary>
    public List<XElement> Elements { get; set; } = [];

    public byte[]? Media { get; set; }

    public string? MediaType { get; set; }

    /// <summary>Quoted, as ServicePlatform.Http sends it back in If-Match.</summary>
    public string ETag => $"\"{Version}\"";
}

/// <summary>A user of Fusion/users.json, rendered as the entry Identity.Authentication's FusionUser reads.</summary>
public sealed record FusionUserRecord(Guid Id, string UserName, string Email, string? FirstName, string? LastName, DateTime LastPasswordChangedDate, Guid OrganizationId, string OrganizationName, Guid[] Groups);

public sealed class FusionStore
{
    public const int PageSize = 2;

    public static readonly XNamespace Atom = "http://www.w3.org/2005/Atom";

    /// <summary>The namespace of the entry etag (ServicePlatform.Http Internal/Constants.FusionAtom.cs).</summary>
    public static readonly XNamespace Fusion = "http://standards.privifen.com/2009/fusion";

    /// <summary>The namespace of the User content and of the owner and group link relations (Identity.Authentication FusionUser.cs, FusionUserClaimsExtender.cs).</summary>
    public static readonly XNamespace UserNamespace = "http://standards.vendor.example/2009/fusion";

    private static readonly XName[] Written = [Atom + "id", Atom + "updated"];
    private static readonly string[] WrittenRels = ["self", "edit", "edit-media"];

    private readonly OrderedDictionary<Guid, FusionEntry> entries = new();

    public FusionStore(string usersFile)
    {
        foreach (FusionUserRecord user in JsonSerializer.Deserialize<FusionUserRecord[]>(File.ReadAllText(usersFile), JsonSerializerOptions.Web)!)
        {
            Add("users", user.Id, UserElements(user), null, null);
        }
    }

    /// <summary>
    /// Keeps a new entry under <paramref name="id"/>, or a new id when none is given; null when
    /// the id is taken.
    /// </summary>
    public FusionEntry? Add(string collection, Guid? id, IEnumerable<XElement> elements, byte[]? media, string? mediaType)
    {
        lock (entries)
        {
            var entry = new FusionEntry(id ?? Guid.NewGuid(), collection) { Elements = Own(elements), Media = media, MediaType = mediaType };
            return entries.TryAdd(entry.Id, entry) ? entry : null;
        }
    }

    public XElement? Render(Guid id, string baseUri)
    {
        lock (entries)
        {
            return entries.TryGetValue(id, out FusionEntry? entry) ? Render(entry, baseUri) : null;
        }
    }

    public XElement Render(FusionEntry entry, string baseUri)
    {
        lock (entries)
        {
            string self = $"{baseUri}{entry.Id}.atom";
            string media = $"{baseUri}{entry.Id}.media";
            return new XElement(Atom + "entry",
                new XAttribute(XNamespace.Xmlns + "f", Fusion),
                new XAttribute(Fusion + "etag", entry.ETag),
                new XElement(Atom + "id", $"urn:uuid:{entry.Id}"),
                entry.Elements.Any(e => e.Name == Atom + "title") ? null : new XElement(Atom + "title", ""),
                new XElement(Atom + "updated", entry.Updated.ToString("o")),
                entry.Media is null ? entry.Elements : entry.Elements.Where(e => e.Name != Atom + "content"),
                new XElement(Atom + "link", new XAttribute("rel", "self"), new XAttribute("href", self)),
                new XElement(Atom + "link", new XAttribute("rel", "edit"), new XAttribute("href", self)),
                entry.Media is null ? null : new[]
                {
                    new XElement(Atom + "link", new XAttribute("rel", "edit-media"), new XAttribute("href", media)),
                    new XElement(Atom + "content", new XAttribute("type", entry.MediaType!), new XAttribute("src", media)),
                });
        }
    }

    /// <summary>
    /// One page of the collection's entries, oldest first, with a next link while more follow.
    /// </summary>
    public XElement Feed(string collection, int page, string baseUri)
    {
        lock (entries)
        {
            FusionEntry[] all = entries.Values.Where(e => e.Collection == collection).ToArray();
            string self = baseUri + Uri.EscapeDataString(collection);
            return new XElement(Atom + "feed",
                new XElement(Atom + "id", self),
                new XElement(Atom + "title", collection),
                new XElement(Atom + "updated", (all.Length == 0 ? DateTimeOffset.UtcNow : all.Max(e => e.Updated)).ToString("o")),
                new XElement(Atom + "link", new XAttribute("rel", "self"), new XAttribute("href", $"{self}?page={page}")),
                page * PageSize < all.Length ? new XElement(Atom + "link", new XAttribute("rel", "next"), new XAttribute("href", $"{self}?page={page + 1}")) : null,
                all.Skip((page - 1) * PageSize).Take(PageSize).Select(e => Render(e, baseUri)));
        }
    }

    public byte[]? Media(Guid id, out string? mediaType)
    {
        lock (entries)
        {
            FusionEntry? entry = entries.GetValueOrDefault(id);
            mediaType = entry?.MediaType;
            return entry?.Media;
        }
    }

    /// <summary>
    /// Replaces what is given of the entry (its elements, its media) when <paramref name="ifMatch"/>
    /// is empty, "*" or its etag: 200 with the entry, 404, or 412.
    /// </summary>
    public (int Status, XElement? Entry) Update(Guid id, string ifMatch, XElement? entryXml, byte[]? media, string? mediaType, string baseUri)
    {
        lock (entries)
        {
            if (!entries.TryGetValue(id, out FusionEntry? entry))
            {
                return (StatusCodes.Status404NotFound, null);
            }

            if (ifMatch.Length > 0 && ifMatch != "*" && ifMatch != entry.ETag)
            {
                return (StatusCodes.Status412PreconditionFailed, null);
            }

            if (entryXml is not null)
            {
                entry.Elements = Own(entryXml.Elements());
            }

            if (media is not null)
            {
                (entry.Media, entry.MediaType) = (media, mediaType);
            }

            entry.Version++;
            entry.Updated = DateTimeOffset.UtcNow;
            return (StatusCodes.Status200OK, Render(entry, baseUri));
        }
    }

    public bool Remove(Guid id)
    {
        lock (entries)
        {
            return entries.Remove(id);
        }
    }

    /// <summary>Copies of the elements, without those the store writes itself.</summary>
    private static List<XElement> Own(IEnumerable<XElement> elements)
        => elements.Where(e => !Written.Contains(e.Name) && !(e.Name == Atom + "link" && WrittenRels.Contains((string?)e.Attribute("rel"))))
            .Select(e => new XElement(e)).ToList();

    /// <summary>
    /// The user as Identity.Authentication reads it: the User content in DataContract member order, the home
    /// organisation as the owner link and each group as a "usergroups" group link, relative to
    /// the entry.
    /// </summary>
    private static IEnumerable<XElement> UserElements(FusionUserRecord user) =>
    [
        new XElement(Atom + "title", user.UserName),
        new XElement(Atom + "link", new XAttribute("rel", $"{UserNamespace.NamespaceName}/owner"), new XAttribute("href", $"{user.OrganizationId}.atom"), new XAttribute("title", user.OrganizationName)),
        .. user.Groups.Select(g => new XElement(Atom + "link", new XAttribute("rel", $"{UserNamespace.NamespaceName}/group"), new XAttribute("href", $"{g}.atom"), new XAttribute("title", "usergroups"))),
        new XElement(Atom + "content", new XAttribute("type", "application/xml"),
            new XElement(UserNamespace + "User",
                new XElement(UserNamespace + "UserName", user.UserName),
                new XElement(UserNamespace + "Email", user.Email),
                new XElement(UserNamespace + "IsApproved", true),
                new XElement(UserNamespace + "IsLockedOut", false),
                new XElement(UserNamespace + "IsPasswordChangeRequired", false),
                new XElement(UserNamespace + "LastPasswordChangedDate", user.LastPasswordChangedDate),
                user.FirstName is null ? null : new XElement(UserNamespace + "FirstName", user.FirstName),
                user.LastName is null ? null : new XElement(UserNamespace + "LastName", user.LastName))),
    ];
}
