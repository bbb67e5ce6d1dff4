// Stands in for the Duende.AccessTokenManagement.OpenIdConnect package (not served here): its
// registration and the sign-out revocation called on the HttpContext.
using Duende.AccessTokenManagement.OpenIdConnect;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class OpenIdConnectTokenManagementServiceCollectionExtensions
    {
        /// <summary>
        /// Registers user token management on top of the served client credentials token
        /// management.
        /// </summary>
        public static IServiceCollection AddOpenIdConnectAccessTokenManagement(this IServiceCollection services)
        {
            services.AddClientCredentialsTokenManagement();
            services.AddHttpContextAccessor();
            services.AddOptions<UserTokenManagementOptions>();
            services.TryAddTransient<IUserTokenManagementService, UserTokenManagementService>();
            services.TryAddTransient<IUserTokenEndpointService, UserTokenEndpointService>();
            services.TryAddSingleton<IUserTokenRequestSynchronization, UserTokenRequestSynchronization>();
            return services;
        }
    }
}

namespace Duende.AccessTokenManagement.OpenIdConnect
{
    public static class UserTokenHttpContextExtensions
    {
        /// <summary>
        /// Revokes the refresh token kept in the signed-in user's session, if there is one.
        /// </summary>
        public static async Task RevokeRefreshTokenAsync(this HttpContext httpContext, CancellationToken cancellationToken = default)
        {
            AuthenticateResult session = await httpContext.AuthenticateAsync().ConfigureAwait(false);
            string? refreshToken = session.Properties?.GetTokenValue("refresh_token");
            if (string.IsNullOrWhiteSpace(refreshToken))
            {
                return;
            }

            await httpContext.RequestServices.GetRequiredService<IUserTokenEndpointService>()
                .RevokeRefreshTokenAsync(new UserToken { RefreshToken = refreshToken }, new UserTokenRequestParameters(), cancellationToken)
                .ConfigureAwait(false);
        }
    }
}
