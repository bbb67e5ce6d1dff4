using System.Xml;
using System.Xml.Linq;

namespace Privifen.ServicePlatform.Http.Internal;

/// <summary>
/// Provides constants used by Privifen.ServicePlatform.Http.
/// </summary>
internal static partial class Constants
{
    /// <summary>
    /// Defines masks for Asynchronous Fusion Atom Publishing Extension names.
    /// </summary>
    public static class FusionAtom
    {
        /// <summary>
        /// Defines masks for <see cref="XNamespace"/> strings.
        /// </summary>
        public static class XNamespaces
        {
            /// <summary>
            /// <see href="http://www.ietf.org/rfc/rfc4287.txt">ATOM</see> XML namespace.
            /// </summary>
            public static readonly XNamespace Atom = "http://www.w3.org/2005/Atom";

            /// <summary>
            /// Asynchronous Fusion Atom Publishing Extension XML namespace.
            /// </summary>
            public static readonly XNamespace Fusion = "http://standards.privifen.com/2009/fusion";
        }

        /// <summary>
        /// Defines masks for Asynchronous Fusion Atom Publishing Extension atributes.
        /// </summary>
        public static class Attributes
        {
            /// <summary>
            /// The <see href="http://www.ietf.org/rfc/rfc4287.txt">ATOM</see> "rel" attribute.
            /// </summary>
            public const string Rel = "rel";

            /// <summary>
            /// The <see href="http://www.ietf.org/rfc/rfc4287.txt">ATOM</see> "href" attribute.
            /// </summary>
            public const string Href = "href";

            /// <summary>
            /// The <see href="http://www.ietf.org/rfc/rfc4287.txt">ATOM</see> "src" attribute.
            /// </summary>
            public const string Src = "src";

            /// <summary>
            /// The Fusion Atom <see cref="XName"/> used for the etag of an atom:entry.
            /// </summary>
            public static readonly XName ETag = XNamespaces.Fusion + "etag";

            /// <summary>
            /// The Fusion Atom <see cref="XmlQualifiedName"/> used for the etag of an atom:entry.
            /// </summary>
            public static readonly XmlQualifiedName ETagQualifiedName = new(Attributes.ETag.LocalName, XNamespaces.Fusion.NamespaceName);
        }

        /// <summary>
        /// Defines masks for Asynchronous Fusion Atom Publishing Extension elements.
        /// </summary>
        public static class Elements
        {
            /// <summary>
            /// The <see href="http://www.ietf.org/rfc/rfc4287.txt">ATOM</see> "link" element.
            /// </summary>
            public static readonly XName Link = XNamespaces.Atom + "link";

            /// <summary>
            /// The <see href="http://www.ietf.org/rfc/rfc4287.txt">ATOM</see> "entry" element.
            /// </summary>
            public static readonly XName Entry = XNamespaces.Atom + "entry";
        }

        /// <summary>
        /// Defines masks for Asynchronous Fusion Atom Publishing Extension link rel types.
        /// </summary>
        public static class Rels
        {
            /// <summary>
            /// Gets the rel value for a link to the resource that the item identified in the feed pertains to.
            /// </summary>
            /// <remarks>
            /// Atom entries (feed items) will have a link element with the "self" rel set to an absolute URL that the entry can be obtained from.
            /// A "self" link is required, and one MUST be present if the Atom entry is being transferred outside the context of an Atom feed.
            /// </remarks>
            public const string Self = "self";

            /// <summary>
            /// Gets the rel value for a link to modify the resource that the item identified in the feed pertains to.
            /// </summary>
            /// <remarks>
            /// The "edit" href is the location to the Atom entry resource that appears in the feed.
            /// When a Fusion Atom Publishing Protocol client modifies an Atom entry resource in the feed,
            /// the updated copy of the resource will be returned at the "edit" location as an Atom entry.
            /// </remarks>
            public const string Edit = "edit";

            /// <summary>
            /// Gets the rel value for a link to modify the media of the item identified in the feed pertains to.
            /// </summary>
            /// <remarks>
            /// The edit-media href is the URL give to update a binary resource. If present, the parent entry SHOULD have its "edit" href removed
            /// and the "edit-media" for the actual entry specified.
            /// </remarks>
            public const string EditMedia = "edit-media";

            /// <summary>
            /// Gets the rel value for a link to paginated resource in a feed.
            /// </summary>
            /// <remarks>
            /// When more resources exist than the client wants to show in a wide variety of
            /// -responses the paging links will be provided for the client to request more resource. These links
            /// will be available with the corresponding rel of "next".
            /// </remarks>
            public const string Next = "next";
        }
    }
}
