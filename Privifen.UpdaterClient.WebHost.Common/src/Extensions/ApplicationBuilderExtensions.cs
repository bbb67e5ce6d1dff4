namespace Privifen.UpdaterClient.WebHost.Common.Extensions
{
    using System;

    using Privifen.ServicePlatform.Hosting.Extensions;

    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.Hosting;
    using Microsoft.AspNetCore.SpaServices;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Hosting;

    /// <summary>
    /// A class of extensions for the WebApplication instance.
    /// </summary>
    public static class ApplicationBuilderExtensions
    {
        /// <summary>
        /// Instantiates the web hosting middleware for this ASP Core RESTful application.
        /// </summary>
        /// <param name="app">The application builder instance.</param>
        /// <param name="env">The web host environment.</param>
        /// <param name="spaAngularCliUrl">The Angular CLI URL to use for the WebHost.spaangular app..</param>
        public static void UseWebHostApplication(this IApplicationBuilder app, IWebHostEnvironment env, string spaAngularCliUrl)
        {
            // Static SPA files are served before routing, so asset requests never reach
            // authorization.
            app.UseWebHostEnvironmentConfiguration();
            app.UseSpaStaticFiles();

            app.UseRouting();

            // Must sit between UseRouting and UseEndpoints so it can read each endpoint's
            // authorization metadata.
            app.UseAuthorization();

            app.UseEndpoints(endpoints =>
            {
                endpoints
                    .MapDefaultControllerRoute()
                    .RequireAuthorization();

                endpoints
                    .MapControllers()
                    .RequireAuthorization();

                // Proxy routes get no RequireAuthorization here, unlike the two controller
                // mappings above.
                endpoints
                    .MapReverseProxy();
            });

            // Must come last. It answers every request no endpoint handled. The configuration runs
            // at startup, so a null CLI URL fails startup in development.
            app.UseSpa(spa =>
            {
                if (env.IsDevelopment())
                {
                    spa.UseProxyToSpaDevelopmentServer(spaAngularCliUrl ?? throw new ArgumentNullException(nameof(spaAngularCliUrl)));
                }
            });
        }
    }
}
