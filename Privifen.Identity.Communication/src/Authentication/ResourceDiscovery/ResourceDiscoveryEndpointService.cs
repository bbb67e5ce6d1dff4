/*
 * Fetches the resource discovery document over HTTP, authenticated with a client credentials token
 * scoped to the identity server resource. RequestDocumentAsync gets that token first, puts it on
 * the shared HttpClient's default headers, then reads the body as JSON. Apart from a null
 * clientName, which throws, every failure is returned as the Result's exception rather than
 * thrown. That includes a token error, a non-success status and cancellation.
 */
using System.Net.Http.Json;
using Privifen.Identity.Communication.Internal;
using Duende.AccessTokenManagement;
using IdentityModel.Client;

namespace Privifen.Identity.Communication.Authentication.ResourceDiscovery;

internal class ResourceDiscoveryEndpointService : IResourceDiscoveryEndpointService
{
    /// <summary>
    /// This relative path is resolved against the HttpClient's BaseAddress, so the injected client
    /// must have one set.
    /// </summary>
    private const string ResourceDocumentEndpoint = "api/v1/resources/discovery";

    private readonly HttpClient httpClient;
    private readonly IClientCredentialsTokenManagementService clientCredentialsTokenManagementService;

    public ResourceDiscoveryEndpointService(
        HttpClient httpClient,
        IClientCredentialsTokenManagementService clientCredentialsTokenManagementService)
    {
        this.httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
        this.clientCredentialsTokenManagementService = clientCredentialsTokenManagementService ?? throw new ArgumentNullException(nameof(clientCredentialsTokenManagementService));
    }

    public async Task<Result<ResourceDiscoveryDocument, Exception>> RequestDocumentAsync(string clientName, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(clientName);

        try
        {
            var clientAccessToken = await GetClientCredentialsTokenAsync(clientName, cancellationToken)
                .ConfigureAwait(false);

            // We could add this to the named HTTP client, but that would require inspecting the resource discovery endpoint uri.
            httpClient.SetBearerToken(clientAccessToken);

            var response = await httpClient.GetFromJsonAsync<ResourceDiscoveryDocument>(ResourceDocumentEndpoint, cancellationToken)
                .ConfigureAwait(false);

            // A JSON body of literal null deserializes to null instead of throwing, so it is
            // turned into an error here.
            if (response == null)
            {
                return new InvalidOperationException("Json parsing returned null when parsing response body as document.");
            }

            return response;
        }
        catch (Exception ex)
        {
            return ex;
        }
    }

    private async Task<string> GetClientCredentialsTokenAsync(string clientName, CancellationToken cancellationToken)
    {
        // The resource parameter scopes the client credentials token to
        // ObdeniaResource.IdentityServer.
        var parameters = new TokenRequestParameters
        {
            Resource = ObdeniaResource.IdentityServer.Value
        };

        // Internally performs token caching / reuse.
        var token = await clientCredentialsTokenManagementService.GetAccessTokenAsync(clientName, parameters, cancellationToken)
            .ConfigureAwait(false);

        // RequestDocumentAsync catches this exception, so a token error reaches callers as the
        // returned Result's exception.
        if (token.IsError)
        {
            throw new InvalidOperationException("Could not get client credentials access token. Error: " + token.Error);
        }

        return token.AccessToken;
    }
}
