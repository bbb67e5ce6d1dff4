using System.Threading;
using System.Threading.Tasks;

namespace Privifen.WebPlatform.AboutPage
{
    /// <summary>
    /// Defines behaviors for loading About Page Details
    /// </summary>
    public interface IAboutPageDetailsLoader
    {
        /// <summary>
        /// Loads the details to publish on the about page
        /// </summary>
        /// <param name="ct">Cancellation Token to define a timeout for loading the objects</param>
        /// <returns>Task that resolves to the details to present on the view about-page</returns>
        public Task<AboutPageDetails> LoadAboutDetailsAsync(CancellationToken ct);
    }
}
