using System.ServiceModel.Syndication;

namespace Privifen.ServicePlatform.Http.Internal;

/// <summary>
/// Provides extension methods for working with Fusion Atom extended <see cref="SyndicationFeed"/> and <see cref="SyndicationItem"/> objects.
/// </summary>
internal static class FusionAtomSyndicationExtensions
{
    /// <summary>
    /// Gets the Fusion Atom extended ETag value of the <see cref="SyndicationItem"/>.
    /// </summary>
    /// <param name="item">The <see cref="SyndicationItem"/> whose Fusion Atom extended ETag value to get.</param>
    /// <returns>Gets the Fusion Atom extended ETag value of the <see cref="SyndicationItem"/>.</returns>
    public static string? ETag(this SyndicationItem item)
    {
        // Null is rejected before AttributeExtensions is touched.
        ArgumentNullExceptionExtensions.ThrowIfNull(item, nameof(item));

        // Keys are qualified by local name and namespace, so only an etag in the Fusion namespace
        // matches; an unprefixed etag attribute is not found. TryGetValue leaves etag null when
        // the key is absent.
        item.AttributeExtensions.TryGetValue(Constants.FusionAtom.Attributes.ETagQualifiedName, out string? etag);
        return etag;
    }

    /// <summary>
    /// Gets the "self" REL link <see cref="Uri"/> of the <see cref="SyndicationItem"/>.
    /// </summary>
    /// <param name="item">The <see cref="SyndicationItem"/> whose "self" REL link <see cref="Uri"/> to get.</param>
    /// <returns>Gets the "self" REL link <see cref="Uri"/> of the <see cref="SyndicationItem"/>.</returns>
    public static Uri? SelfUri(this SyndicationItem item)
    {
        ArgumentNullExceptionExtensions.ThrowIfNull(item, nameof(item));

        // The == comparison is ordinal and case-sensitive, unlike AtRelFirstOrDefault, which
        // ignores case by default. A rel of "Self" is not found here, and only the first matching
        // link counts.
        var selfLink = item.Links.FirstOrDefault(l => l.RelationshipType == Constants.FusionAtom.Rels.Self);

        // Returns null when no link carries the self rel.
        return selfLink?.Uri;
    }

    /// <summary>
    /// Gets the "edit" REL link <see cref="Uri"/> of the <see cref="SyndicationItem"/>.
    /// </summary>
    /// <param name="item">The <see cref="SyndicationItem"/> whose "edit" REL link <see cref="Uri"/> to get.</param>
    /// <returns>Gets the "edit" REL link <see cref="Uri"/> of the <see cref="SyndicationItem"/>.</returns>
    public static Uri? EditUri(this SyndicationItem item)
    {
        ArgumentNullExceptionExtensions.ThrowIfNull(item, nameof(item));

        // Same rule as SelfUri, matching the "edit" rel case-sensitively and taking only the first
        // match.
        var editLink = item.Links.FirstOrDefault(l => l.RelationshipType == Constants.FusionAtom.Rels.Edit);

        return editLink?.Uri;
    }

    /// <summary>
    /// Gets the "edit-media" REL link <see cref="Uri"/> of the <see cref="SyndicationItem"/>.
    /// </summary>
    /// <param name="item">The <see cref="SyndicationItem"/> whose "edit-media" REL link <see cref="Uri"/> to get.</param>
    /// <returns>Gets the "edit-media" REL link <see cref="Uri"/> of the <see cref="SyndicationItem"/>.</returns>
    public static Uri? EditMediaUri(this SyndicationItem item)
    {
        ArgumentNullExceptionExtensions.ThrowIfNull(item, nameof(item));

        // Matches the "edit-media" rel exactly. Further edit-media links are ignored.
        var editMediaLink = item.Links.FirstOrDefault(l => l.RelationshipType == Constants.FusionAtom.Rels.EditMedia);

        return editMediaLink?.Uri;
    }

    /// <summary>
    /// Gets the "next" REL link <see cref="Uri"/> of the <see cref="SyndicationFeed"/>.
    /// </summary>
    /// <param name="feed">The <see cref="SyndicationFeed"/> whose "next" REL link <see cref="Uri"/> to get.</param>
    /// <returns>Gets the "next" REL link <see cref="Uri"/> of the <see cref="SyndicationFeed"/>.</returns>
    public static Uri? NextUri(this SyndicationFeed feed)
    {
        ArgumentNullExceptionExtensions.ThrowIfNull(feed, nameof(feed));

        // Null comes back when the feed has no "next" link.
        var nextLink = feed.Links.FirstOrDefault(l => l.RelationshipType == Constants.FusionAtom.Rels.Next);

        return nextLink?.Uri;
    }
}
