/*
 * Extends a user's claims by fetching their Atom entry, deserializing the embedded user record,
 * and turning it and the entry's links into claims. Name claims are added only when they are not
 * blank. The owner link gives the home organization id and name, and each matching group link
 * gives a user group id. Finally the configured lifetime is copied onto the context.
 */
using System;
using System.Linq;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using Privifen.Identity.Authentication.Models;
using Privifen.Identity.Communication.Claims;
using Microsoft.Extensions.Options;

namespace Privifen.Identity.Authentication.ClaimsExtensions.Fusion.Internal
{
    internal class FusionUserClaimsExtender : IClaimsExtender
    {
        private const string OwnerRel = "http://standards.vendor.example/2009/fusion/owner";
        private const string GroupRel = "http://standards.vendor.example/2009/fusion/group";
        private const string UserGroupsTitle = "usergroups";

        private readonly IFusionClient fusionClient;
        private readonly IOptions<FusionUserClaimsExtensionOptions> optionsAccessor;

        public FusionUserClaimsExtender(IFusionClient fusionClient, IOptions<FusionUserClaimsExtensionOptions> optionsAccessor)
        {
            this.fusionClient = fusionClient ?? throw new ArgumentNullException(nameof(fusionClient));
            this.optionsAccessor = optionsAccessor ?? throw new ArgumentNullException(nameof(optionsAccessor));
        }

        public virtual async Task ExtendAsync(ClaimsExtensionContext context)
        {
            // The id comes from the current principal. The fetch below is made with no
            // cancellation token.
            Guid userId = context.Current.GetUserId();

            var userItem = await fusionClient.GetUserItemByIdAsync(userId, CancellationToken.None).ConfigureAwait(false);
            // ReadContent deserializes the entry's XML content with the FusionUser data contract.
            FusionUser fusionUser = (userItem.Content as System.ServiceModel.Syndication.XmlSyndicationContent).ReadContent<FusionUser>();

            context.ExtendedClaims.Add(new Claim("username", fusionUser.UserName));
            if (!string.IsNullOrWhiteSpace(fusionUser.FirstName))
            {
                context.ExtendedClaims.Add(new Claim("first_name", fusionUser.FirstName));
            }
            if (!string.IsNullOrWhiteSpace(fusionUser.LastName))
            {
                context.ExtendedClaims.Add(new Claim("last_name", fusionUser.LastName));
            }

            // First throws InvalidOperationException when no owner link exists, so an owner link
            // is required. Ids are the link URI with ".atom" removed; for example "orgs/42.atom"
            // becomes "orgs/42".
            var ownerLink = userItem.Links.First(l => l.RelationshipType == OwnerRel);
            context.ExtendedClaims.Add(new Claim("home_org_id", ownerLink.Uri.ToString().Replace(".atom", string.Empty)));
            context.ExtendedClaims.Add(new Claim("home_org_name", ownerLink.Title));

            // Only group links titled "usergroups" count. If there are none, no user_group_id
            // claim is added.
            foreach (var groupLink in userItem.Links.Where(l => l.RelationshipType == GroupRel && l.Title == UserGroupsTitle))
            {
                context.ExtendedClaims.Add(new Claim("user_group_id", groupLink.Uri.ToString().Replace(".atom", string.Empty)));
            }

            // Copied as is, so a null option leaves the context's lifetime null.
            context.ExtendedIdentityLifetime = optionsAccessor.Value.ExtendedIdentityLifetime;
        }
    }
}
