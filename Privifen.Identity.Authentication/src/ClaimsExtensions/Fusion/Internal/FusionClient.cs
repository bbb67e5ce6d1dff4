/*
 * Fetches one user's Atom entry by id through an injected HttpClient and returns it as a
 * syndication item, which the claims extender then reads.
 */
using System;
using System.Net.Http;
using System.ServiceModel.Syndication;
using System.Threading;
using System.Threading.Tasks;
using Privifen.ServicePlatform.Http;

namespace Privifen.Identity.Authentication.ClaimsExtensions.Fusion.Internal
{
    internal class FusionClient : IFusionClient
    {
        private readonly HttpClient httpClient;

        public FusionClient(HttpClient httpClient)
        {
            this.httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
        }

        public Task<SyndicationItem> GetUserItemByIdAsync(Guid userId, CancellationToken cancellationToken)
        {
            // The request path is the Guid's default string form followed by ".atom", for example
            // "0f8fad5b-d9cb-469f-a165-70867728950e.atom".
            return httpClient.GetFromSyndicationItemAsync($"{userId}.atom", cancellationToken);
        }
    }
}
