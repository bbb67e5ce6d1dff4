/*
 * Registers authentication for the application under a fixed app id and adds a JWT bearer scheme
 * named Bearer.
 */
namespace Privifen.UpdaterClient.WebHost.Common.Extensions
{
    using Privifen.Identity.Authentication.Extensions;

    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.DependencyInjection;

    public static class AuthenticationConfiguration
    {
        public static IIdentityAuthenticationBuilder ConfigureAuthentication(this IServiceCollection services, IConfiguration configuration)
        {
            return services.AddObdeniaAuthentication((o, _) =>
            {
                o.AppId = "UpdaterClient";
                // The secret is read from configuration; GetValue yields null when the key is
                // absent, and that null is passed on unchanged.
                o.AppSecret = configuration.GetValue<string>("Identity:AppRegistration:App:Secret");
            })
            .AddObdeniaJwtBearer("Bearer");
        }
    }
}
