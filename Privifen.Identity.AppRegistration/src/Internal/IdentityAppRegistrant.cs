/*
 * Performs the registration call against the identity server in three steps. First it gets the
 * registration secret through the facade. Then it trades that secret for an access token with a
 * client-credentials request. Finally it PUTs the configured App spec and reads back the stored
 * Application. Failures are returned as an ApplicationRegistrationResult through its implicit
 * conversions from Exception, and relative URIs resolve against the typed client's BaseAddress.
 */
using Privifen.Identity.AppRegistration.Abstractions;
using Privifen.Identity.Communication.Internal;
using Privifen.Identity.AppRegistration.Internal.SecretProviders;
using Privifen.Identity.AppRegistration.Models;
using Privifen.Identity.Communication.Authentication;
using IdentityModel.Client;
using Microsoft.Extensions.Options;
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Privifen.Identity.AppRegistration.Internal;

internal class IdentityAppRegistrant : IIdentityAppRegistrant
{
    private readonly HttpClient httpClient;
    private readonly IIdentityAppRegistrationSecretFacade registrationSecretFacade;
    private readonly IOptions<ApplicationRegistrationOptions> optionsAccessor;

    public IdentityAppRegistrant(
        HttpClient httpClient,
        IIdentityAppRegistrationSecretFacade registrationSecretFacade,
        IOptions<ApplicationRegistrationOptions> optionsAccessor)
    {
        this.httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
        this.registrationSecretFacade = registrationSecretFacade ?? throw new ArgumentNullException(nameof(registrationSecretFacade));
        this.optionsAccessor = optionsAccessor ?? throw new ArgumentNullException(nameof(optionsAccessor));
    }

    public async Task<ApplicationRegistrationResult> RegisterAsync(CancellationToken cancellationToken)
    {
        var secretResult = await registrationSecretFacade.GetSecretAsync(cancellationToken)
            .ConfigureAwait(false);
        if (secretResult.Failed)
        {
            return secretResult.Error;
        }

        var tokenResult = await GetDynamicApplicationRegistrationTokenAsync(secretResult.Value, cancellationToken)
            .ConfigureAwait(false);
        if (tokenResult.Failed)
        {
            return tokenResult.Error;
        }

        try
        {
            // NameIdentifier becomes the last path segment. For example, "my-app" gives
            // api/v1/apps/my-app under the base address.
            var registrationRequestUri = new Uri($"api/v1/apps/{optionsAccessor.Value.App.NameIdentifier}", UriKind.Relative);
            using var requestMessage = new HttpRequestMessage(HttpMethod.Put, registrationRequestUri);
            requestMessage.Headers.Authorization = new("Bearer", tokenResult.Value);
            // The whole App spec is serialized as the JSON body, including its Secret.
            requestMessage.Content = JsonContent.Create(optionsAccessor.Value.App);

            using var responseMessage = await httpClient.SendAsync(requestMessage, cancellationToken)
                .ConfigureAwait(false);

            // A non-2xx status throws HttpRequestException here, and the catch below turns it into
            // a failed result.
            responseMessage.EnsureSuccessStatusCode();

            var responseContent = await responseMessage.Content.ReadFromJsonAsync<Application>(cancellationToken)
                .ConfigureAwait(false);

            // If the body is JSON null, the conversion through Success throws
            // ArgumentNullException inside this try, so that case also becomes a failed result.
            return responseContent!;
        }
        catch (Exception ex)
        {
            // Catches everything, including OperationCanceledException from the token, so
            // cancellation inside this block comes back as a failed result.
            return ex;
        }
    }

    private async Task<Result<string, Exception>> GetDynamicApplicationRegistrationTokenAsync(
        string darAppSecret,
        CancellationToken cancellationToken)
    {
        // The relative address resolves against BaseAddress: a base ending in /idsrv/ gives
        // /idsrv/connect/token, but /idsrv without the trailing slash gives /connect/token.
        // PostBody sends the client id and secret as form fields.
        var tokenResponse = await httpClient.RequestClientCredentialsTokenAsync(new ClientCredentialsTokenRequest
        {
            Address = new Uri("connect/token", UriKind.Relative).ToString(),
            ClientId = Constants.AppRegistrationClientClientId,
            ClientSecret = darAppSecret,
            Resource = [ObdeniaResource.IdentityServer.Value],
            Scope = Constants.AppRegistrationFeatureScope,
            ClientCredentialStyle = ClientCredentialStyle.PostBody
        }, cancellationToken).ConfigureAwait(false);

        if (tokenResponse.IsError)
        {
            // The token endpoint's Error and ErrorDescription are folded into the message of the
            // exception returned as the failure.
            return new InvalidOperationException($"Failed to get DAR token. Error: {tokenResponse.Error}, Description: {tokenResponse.ErrorDescription}");
        }

        return tokenResponse.AccessToken;
    }
}
