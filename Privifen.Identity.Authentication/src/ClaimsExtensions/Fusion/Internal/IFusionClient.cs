/*
 * Contract for fetching one user record from Fusion by ID, returned as a syndication feed item.
 */
using System;
using System.ServiceModel.Syndication;
using System.Threading;
using System.Threading.Tasks;

namespace Privifen.Identity.Authentication.ClaimsExtensions.Fusion.Internal;

internal interface IFusionClient
{
    Task<SyndicationItem> GetUserItemByIdAsync(
        Guid userId,
        CancellationToken cancellationToken
        );
}
