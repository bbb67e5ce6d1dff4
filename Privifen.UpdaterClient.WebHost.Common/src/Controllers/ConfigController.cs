/*
 * Exposes the updater client's stored configuration over HTTP. One anonymous endpoint returns only
 * the client id. Two other endpoints, hidden from API explorer and gated by the "FullApi" feature
 * flag, read or replace the whole configuration. Every action delegates to the injected config
 * service and turns any exception into a 500 response whose body is the exception message.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Privifen.UpdaterClient.Models;
using Privifen.UpdaterClient.Services.Config;
using Privifen.UpdaterClient.Services.Package;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace Privifen.UpdaterClient.WebHost.Common.Controllers
{
    [ApiController]
    [Microsoft.AspNetCore.Authorization.AllowAnonymous]
    [ApiVersion("1")]
    [Route("api/v{version:apiVersion}/[Controller]/")]
    public class ConfigController : Controller
    {
        private readonly ILogger<ConfigController> logger;
        private readonly IConfigService configService;

        public ConfigController(
            ILogger<ConfigController> logger,
            IConfigService configService
        )
        {
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            this.configService = configService ?? throw new ArgumentNullException(nameof(configService));
        }

        [HttpGet("deviceId")]
        [ProducesResponseType(typeof(Guid), StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public virtual async Task<IActionResult> GetDeviceIdAsync(CancellationToken cancellationToken)
        {
            try
            {
                // Performs the same get-or-create lookup as GetConfigAsync, but only ClientId is
                // serialized, so callers get the Guid without the rest of the configuration.
                UpdaterClientConfig config = await this.configService.GetOrCreateConfigAsync(cancellationToken);

                return this.Ok(config.ClientId);
            }
            catch (Exception e)
            {
                // The catch-all also catches OperationCanceledException, so a cancelled request
                // ends as a 500 with the message text rather than propagating.
                return new ObjectResult(e.Message) { StatusCode = StatusCodes.Status500InternalServerError };
            }
        }

        /// <summary>
        /// With the "FullApi" feature off, the feature gate blocks this action before it runs;
        /// IgnoreApi keeps it out of generated API descriptions either way.
        /// </summary>
        [HttpGet("")]
        [ApiExplorerSettings(IgnoreApi = true)]
        [Microsoft.FeatureManagement.Mvc.FeatureGate("FullApi")]

        public virtual async Task<IActionResult> GetConfigAsync(CancellationToken cancellationToken)
        {
            try
            {
                UpdaterClientConfig config = await this.configService.GetOrCreateConfigAsync(cancellationToken);

                return this.Ok(config);
            }
            catch (Exception e)
            {
                return new ObjectResult(e.Message) { StatusCode = StatusCodes.Status500InternalServerError };
            }
        }

        [HttpPost("")]
        [ApiExplorerSettings(IgnoreApi = true)]
        [Microsoft.FeatureManagement.Mvc.FeatureGate("FullApi")]
        public virtual async Task<IActionResult> SetConfigAsync([FromBody] UpdaterClientConfig config, CancellationToken cancellationToken)
        {
            try
            {
                await this.configService.SetConfigAsync(config, cancellationToken);

                // The trace is written only after SetConfigAsync returns, so a failed post leaves
                // no trace entry here.
                logger.LogTrace("Post Config endpoint called.");

                return this.Ok();
            }
            catch (Exception e)
            {
                return new ObjectResult(e.Message) { StatusCode = StatusCodes.Status500InternalServerError };
            }
        }
    }
}
