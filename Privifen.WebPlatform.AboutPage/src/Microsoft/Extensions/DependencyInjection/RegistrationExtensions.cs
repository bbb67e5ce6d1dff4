using System;
using Privifen.WebPlatform.AboutPage;

namespace Microsoft.Extensions.DependencyInjection
{
    /// <summary>
    /// Contains Extension methods for Registering the About Page Module with a Service Collection
    /// </summary>
    public static class RegistrationExtensions
    {
        /// <summary>
        /// Adds the ability to retrieve information about the WebPlatform and webapp component versions
        /// </summary>
        /// <param name="services">Service collection to register services with</param>
        /// <returns>About Page Builder, used for additional configuration</returns>
        /// <exception cref="ArgumentNullException">Thrown when services, or configuration is null</exception>
        public static AboutPageBuilder AddAboutPage(this IServiceCollection services)
        {
            // Delegates with a no-op configure so defaults apply, including the 30 second load
            // timeout.
            return services.AddAboutPage(o => { /* Default, no configuration */ });
        }

        /// <summary>
        /// Adds the ability to retrieve information about the WebPlatform and webapp component versions
        /// </summary>
        /// <param name="services">Service collection to register services with</param>
        /// <param name="configure">Delegate to configure <see cref="AboutPageOptions"/></param>
        /// <returns>About Page Builder, used to register services with Dependency Injection</returns>
        /// <exception cref="ArgumentNullException">Thrown when services, or configuration is null</exception>
        public static AboutPageBuilder AddAboutPage(this IServiceCollection services, Action<AboutPageOptions> configure)
        {
            // Calling this twice registers the services again and adds a second configure
            // delegate; both delegates run, in registration order.
            AboutPageBuilder builder = new AboutPageBuilder(services);

            return builder.AddRequiredServices(configure);
        }
    }
}
