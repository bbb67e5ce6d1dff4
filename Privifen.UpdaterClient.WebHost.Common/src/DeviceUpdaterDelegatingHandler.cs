/*
 * Attaches a bearer token to each request sent through the HTTP client pipeline it is added to.
 * The token comes from a password grant against the token endpoint and is kept in the memory cache
 * under one fixed key. On a cache miss, the factory loads the service account credentials, posts
 * the token request and sets the entry to expire at three quarters of the token lifetime. Rejected
 * credentials come back as a made-up 403 response, while other token failures are logged and
 * propagate to the caller.
 */
namespace Privifen.UpdaterClient.WebHost.Common
{
    using System;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;

    using Privifen.UpdaterClient.Services.CredentialServices;
    using Privifen.UpdaterClient.WebHost.Common.Exceptions;

    using global::IdentityModel;
    using global::IdentityModel.Client;

    using Microsoft.Extensions.Caching.Memory;
    using Microsoft.Extensions.Logging;

    internal class DeviceUpdaterDelegatingHandler : DelegatingHandler
    {
        /// <summary>
        /// One fixed key, so every request through any handler sharing this cache reuses a single
        /// token.
        /// </summary>
        private const string AccessTokenCacheKey = nameof(DeviceUpdaterDelegatingHandler) + "_AccessTokenCacheKey";

        private readonly IHttpClientFactory httpClientFactory;
        private readonly ICredentialService credentialService;
        private readonly IMemoryCache cache;
        private readonly ILogger<DeviceUpdaterDelegatingHandler> logger;

        public DeviceUpdaterDelegatingHandler(
            IHttpClientFactory httpClientFactory,
            ICredentialService credentialService,
            IMemoryCache cache,
            ILogger<DeviceUpdaterDelegatingHandler> logger)
        {
            this.httpClientFactory = httpClientFactory
                ?? throw new ArgumentNullException(nameof(httpClientFactory));
            this.credentialService = credentialService
                ?? throw new ArgumentNullException(nameof(credentialService));
            this.cache = cache
                ?? throw new ArgumentNullException(nameof(cache));
            this.logger = logger
                ?? throw new ArgumentNullException(nameof(logger));
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken ct)
        {
            try
            {
                // A null token throws here and is not turned into a 403, because only
                // InvalidCredentialsException is caught below.
                var token = await this.GetTokenAsync(ct) ?? throw new Exception("Unable to set bearer token since access token from config was null.");

                request.SetBearerToken(token);
                return await base.SendAsync(request, ct);
            }
            catch (InvalidCredentialsException e)
            {
                // Rejected credentials become a 403 whose reason phrase is the token endpoint's
                // error description, and the original request is never sent.
                return new HttpResponseMessage
                {
                    StatusCode = System.Net.HttpStatusCode.Forbidden,
                    ReasonPhrase = e.Message,
                };
            }
        }

        private Task<string> GetTokenAsync(CancellationToken cancellationToken) => this.cache.GetOrCreateAsync(
            AccessTokenCacheKey,
            async (entry) =>
            {
                // The credentials are fetched outside the try below, so a failure here propagates
                // without the endpoint log entry.
                var serviceAccount = await this.credentialService.GetCredentialAsync(cancellationToken);

                var httpClient = this.httpClientFactory.CreateClient("IdentityServerHttpClient");

                // The relative URI resolves against the named client's base address. With a
                // default-port service URI that address is host/identityserver/, giving
                // host/identityserver/connect/token; the trailing slash keeps the identityserver
                // segment.
                var tokenRequest = new PasswordTokenRequest
                {
                    RequestUri = new Uri("connect/token", UriKind.Relative),

                    ClientId = "fusion.client",
                    ClientSecret = "secret",

                    UserName = serviceAccount.UserName,
                    Password = serviceAccount.Password,

                    Scope = "openid",
                };

                // Identifies remote devices as being issued tokens
                tokenRequest.Headers.Add("X-Fusion-Device", "UpdaterClient");

                try
                {
                    var response = await httpClient.RequestPasswordTokenAsync(tokenRequest, cancellationToken);

                    if (response.IsError)
                    {
                        this.logger.LogDebug("Failed to retrieve token:\n{TokenError}", response.Raw);

                        // invalid_client and unauthorized_client only add a specific log line and
                        // then fall through to the InvalidOperationException below. Only
                        // invalid_grant is treated as bad credentials.
                        if (response.ErrorType == ResponseErrorType.Protocol && response.Error == OidcConstants.TokenErrors.InvalidClient)
                        {
                            this.logger.LogError("Failed to retrieve token from the provider. Make sure Identity Server is latest version and the client is registered with the provider.");
                        }
                        else if (response.ErrorType == ResponseErrorType.Protocol && response.Error == OidcConstants.TokenErrors.UnauthorizedClient)
                        {
                            this.logger.LogError("Failed to retrieve token from the provider. Make sure the client id and secret are configured properly and the client supports the Password grant type.");
                        }
                        else if (response.ErrorType == ResponseErrorType.Protocol && response.Error == OidcConstants.TokenErrors.InvalidGrant)
                        {
                            this.logger.LogError("Failed to retrieve token: {Error} | {ErrorDescription}", response.Error, response.ErrorDescription);
                            throw new InvalidCredentialsException(response.ErrorDescription);
                        }

                        throw new InvalidOperationException("Failed to retrieve token: " + response.Error + " | " + response.ErrorDescription);
                    }

                    // The entry lives for three quarters of the token lifetime, so a cached token
                    // is replaced before it lapses: an ExpiresIn of 3600 gives 2700 seconds.
                    entry.SetAbsoluteExpiration(TimeSpan.FromSeconds(response.ExpiresIn) * .75);

                    return response.AccessToken;
                }
                catch (Exception ex) when (ex is not InvalidCredentialsException)
                {
                    // Reached for transport errors and for the InvalidOperationException thrown
                    // above, so those also get this entry naming the endpoint. The filter lets
                    // InvalidCredentialsException pass straight through.
                    this.logger.LogError(ex, "Failed to retrieve token from token endpoint {TokenEndpoint}.", tokenRequest.RequestUri);
                    throw;
                }
            });
    }
}
