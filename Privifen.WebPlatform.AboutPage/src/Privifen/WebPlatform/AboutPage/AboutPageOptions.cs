using System;

namespace Privifen.WebPlatform.AboutPage
{
    /// <summary>
    /// <see cref="AboutPageOptions"/>
    /// </summary>
    public sealed class AboutPageOptions
    {
        /// <summary>
        /// Length of time to allow the execution of the delegates from resolvers to complete
        /// </summary>
        public TimeSpan DetailsLoadTimeout { get; set; } = TimeSpan.FromSeconds(30);
    }
}
