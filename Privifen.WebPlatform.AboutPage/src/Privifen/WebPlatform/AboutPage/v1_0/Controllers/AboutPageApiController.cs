using System.Threading;
using System.Threading.Tasks;
using Privifen.WebPlatform.AboutPage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Privifen.WebPlatform.AboutPage.v1_0.Controllers
{
    /// <summary>
    /// Api controller that retrieves about page details
    /// </summary>
    [ApiController]
    [AllowAnonymous]
    [ApiVersion("1.0")]
    [Route("api/about")]
    [ApiExplorerSettings(GroupName = "AppiServerLibs", IgnoreApi = true)]
    public class AboutPageApiController : ControllerBase
    {
        private readonly IAboutPageDetailsLoader _detailsLoader;

        /// <summary>
        /// The class attributes make this endpoint anonymous and version 1.0, so component versions
        /// can be read without authentication.
        /// </summary>
        public AboutPageApiController(IAboutPageDetailsLoader detailsLoader)
        {
            _detailsLoader = detailsLoader;
        }

        /// <summary>
        /// Loads Information about the Platform and Clients so the user can have insight to the current revisions of the software.
        /// <para/>
        /// NOTE: This information may be cached and may not show the <strong>current</strong> revisions while the application is running and later upgrades are applied.
        /// This caching behavior is intended for every component to have the same caching behavior for their caches.
        /// </summary>
        /// <param name="ct"></param>
        /// <returns>About Page Details</returns>
        [HttpGet]
        public async Task<AboutPageDetails> Index(CancellationToken ct)
        {
            // Details come from the shared cache and reflect versions when the entry was built; an
            // aborted request can cancel only a build it started.
            return await _detailsLoader.LoadAboutDetailsAsync(ct);
        }
    }
}
