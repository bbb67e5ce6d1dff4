/*
 * Registers the about-page services on a wrapped service collection: the details loader, the
 * version loader, an empty certificate loader as the default, and validated options. Each
 * AddRequiredServices call returns the same builder so further configuration can be chained.
 */
using System;
using Privifen.WebPlatform.AboutPage;
using Privifen.WebPlatform.AboutPage.Abstractions;

namespace Microsoft.Extensions.DependencyInjection
{
    /// <summary>
    /// Default implementation of IAboutPageBuilder
    /// </summary>
    public sealed class AboutPageBuilder : IAboutPageBuilder
    {
        /// <summary>
        /// Rejects a null collection, so every later registration has a target.
        /// </summary>
        public AboutPageBuilder(IServiceCollection wrapped)
        {
            if (wrapped is null)
            {
                throw new ArgumentNullException(nameof(wrapped));
            }

            ServiceCollection = wrapped;
        }

        /// <inheritdoc />
        public IServiceCollection ServiceCollection { get; }

        /// <inheritdoc />
        public AboutPageBuilder AddRequiredServices()
        {
            // The empty delegate leaves AboutPageOptions at its defaults, such as the 30-second
            // timeout.
            return AddRequiredServices(o => { /* Keep default options */ });
        }

        /// <inheritdoc />
        public AboutPageBuilder AddRequiredServices(Action<AboutPageOptions> configure)
        {
            // Register services
            ServiceCollection.AddTransient<IAboutPageDetailsLoader, AboutPageDetailsLoader>();
            ServiceCollection.AddTransient<VersionLoader>();

            // This default yields null certificate details.
            ServiceCollection.AddTransient<ICertificateDetailsLoader, EmptyCertificateDetailsLoader>();

            // Validation rejects a zero or negative timeout and runs when the options are first
            // resolved.
            ServiceCollection.AddOptions<AboutPageOptions>()
                             .Configure(configure)
                             .Validate(o => o.DetailsLoadTimeout > TimeSpan.Zero, "Details Load Timeout must be greater than or equal to Zero");

            return this;
        }
    }
}
