using System;
using System.Threading;
using System.Threading.Tasks;
using Privifen.DeviceUpdater.Models.ClientStatus;
using Privifen.DeviceUpdater.Models.ClientUpdate;
using Privifen.UpdaterClient.Services.Deployment;
using Privifen.UpdaterClient.Services.DeploymentData;
using Privifen.UpdaterClient.Worker;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.FeatureManagement.Mvc;
using Microsoft.Extensions.Logging;

namespace Privifen.UpdaterClient.WebHost.Common.Controllers;

/// <summary>
/// Deployment controller.
/// </summary>
[ApiController]
[AllowAnonymous]
[ApiVersion("1")]
[Route("api/v{version:apiVersion}/[Controller]/")]
public class DeploymentController : Controller
{
    private readonly ILogger<DeploymentController> logger;
    private readonly IDeploymentService deploymentService;
    private readonly IDeploymentDataService deploymentDataService;
    private readonly IServerDeploymentMonitoringWorker serverDeploymentMonitoringWorker;

    /// <summary>
    /// Constructs a <see cref="DeploymentController" />.
    /// </summary>
    /// <param name="logger">A logger for this controller.</param>
    /// <param name="deploymentService">Deployment creation.</param>
    /// <param name="deploymentDataService">Deployment data service.</param>
    /// <param name="serverDeploymentMonitoringWorker">Server deployment monitoring worker.</param>
    public DeploymentController(ILogger<DeploymentController> logger, IDeploymentService deploymentService,
        IDeploymentDataService deploymentDataService, IServerDeploymentMonitoringWorker serverDeploymentMonitoringWorker)
    {
        // Each dependency is checked here so that a missing registration fails when the controller
        // is built, not on the first request that uses it.
        this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        this.deploymentService = deploymentService ?? throw new ArgumentNullException(nameof(deploymentService));
        this.deploymentDataService = deploymentDataService ?? throw new ArgumentNullException(nameof(deploymentDataService));
        this.serverDeploymentMonitoringWorker = serverDeploymentMonitoringWorker ?? throw new ArgumentNullException(nameof(serverDeploymentMonitoringWorker));
    }

    /// <summary>
    /// Get deployment info.
    /// </summary>
    /// <param name="cancellationToken">Cancellation token.</param>
    /// <returns>Deployment info.</returns>
    [HttpGet("info")]
    [ProducesResponseType(typeof(DeploymentInfo), 200)]
    [ProducesResponseType(500)]
    public virtual async Task<IActionResult> GetDeploymentInfoAsync(CancellationToken cancellationToken)
    {
        DeploymentInfo info = await deploymentDataService.GetDeploymentInfoAsync(cancellationToken).ConfigureAwait(false);

        return Ok(info);
    }

    /// <summary>
    /// Set deployment info.
    /// </summary>
    /// <param name="deploymentInfo">Deployment info.</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    [HttpPut("info")]
    [ApiExplorerSettings(IgnoreApi = true)]
    public virtual async Task<IActionResult> PutDeploymentInfoAsync([FromBody] DeploymentInfo deploymentInfo, CancellationToken cancellationToken)
    {
        // Hidden from the API description but, unlike the test endpoints below, not behind the
        // TestApi gate, so it is routed whenever the controller is.
        await deploymentDataService.SetDeploymentInfoAsync(deploymentInfo, cancellationToken).ConfigureAwait(false);

        return Ok();
    }

    /// <summary>
    /// Gets the deployment status info.
    /// </summary>
    /// <param name="cancellationToken">Cancellation token.</param>
    /// <returns>The deployment status info.</returns>
    [HttpGet("status")]
    [ProducesResponseType(typeof(DeploymentStatusInfo), 200)]
    [ProducesResponseType(500)]
    public virtual async Task<IActionResult> GetDeploymentStatusAsync(CancellationToken cancellationToken)
    {
        DeploymentStatusInfo status = await deploymentDataService.GetDeploymentStatusAsync(cancellationToken).ConfigureAwait(false);

        return Ok(status);
    }

    /// <summary>
    /// Gets the deployment log.
    /// </summary>
    /// <param name="cancellationToken">Cancellation token.</param>
    /// <returns>The deployment log.</returns>
    [HttpGet("log")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(500)]
    public virtual async Task<IActionResult> GetDeploymentLogAsync(CancellationToken cancellationToken)
    {
        // A string result goes through the string output formatter, so the log is sent as plain
        // text rather than a JSON-quoted string when the client accepts that.
        string log = await deploymentDataService.GetDeploymentLogAsync(cancellationToken).ConfigureAwait(false);

        return Ok(log);
    }

    /// <summary>
    /// Checks for deployment updates immediately.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>Result of the request.</returns>
    [HttpPost("updates")]
    [ProducesResponseType(200)]
    [ProducesResponseType(500)]
    public virtual async Task<IActionResult> CheckForUpdatesAsync(CancellationToken cancellationToken)
    {
        // The request waits until the fetch finishes, and a client cancellation is passed on to
        // the worker.
        await serverDeploymentMonitoringWorker.FetchDeploymentInfoAsync(cancellationToken).ConfigureAwait(false);

        // Answers 204 with no body once the fetch returns.
        return NoContent();
    }

    /// <summary>
    /// Returns the timestamp of the last update check.
    /// </summary>
    /// <returns>Timestamp as a <see cref="DateTime" />.</returns>
    [HttpGet("updates/timestamp")]
    [ProducesResponseType(typeof(DateTime), 200)]
    [ProducesResponseType(500)]
    public IActionResult GetLastUpdateCheckTimestampAsync()
    {
        // Reads the worker's value directly. No token is taken because nothing here awaits.
        return Ok(serverDeploymentMonitoringWorker.LastUpdateCheck);
    }

    /// <summary>
    /// Initiates a deployment if one is enqueued.
    /// </summary>
    /// <param name="cancellationToken">Cancellation token.</param>
    [HttpPost]
    [ProducesResponseType(200)]
    [ProducesResponseType(typeof(string), 500)]
    public virtual async Task<IActionResult> CreateDeploymentAsync(CancellationToken cancellationToken)
    {
        (bool didRunDeployment, string error) = await deploymentService.CreateDeploymentAsync(cancellationToken).ConfigureAwait(false);

        // Only a true flag counts as success, and the error text is dropped in that case.
        if (didRunDeployment)
        {
            return Ok();
        }

        // Every false result becomes a 500 with the service's error text as the body, whatever
        // kept the deployment from running.
        return StatusCode(500, error);
    }

    /// <summary>
    /// Set deployment info.
    /// </summary>
    /// <param name="deploymentStatusInfo">Deployment info.</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    [HttpPut("status/test")]
    [FeatureGate("TestApi")]
    [ApiExplorerSettings(IgnoreApi = true)]
    public virtual async Task<IActionResult> PutDeploymentStatusAsync([FromBody] DeploymentStatusInfo deploymentStatusInfo, CancellationToken cancellationToken)
    {
        // Reachable only while the TestApi feature is on. Otherwise the feature gate rejects the
        // request before this runs.
        await deploymentDataService.SetDeploymentStatusAsync(deploymentStatusInfo, cancellationToken).ConfigureAwait(false);

        return Ok();
    }

    /// <summary>
    /// Set deployment log.
    /// </summary>
    /// <param name="deploymentLog">Deployment log.</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    [HttpPut("log/test")]
    [FeatureGate("TestApi")]
    [ApiExplorerSettings(IgnoreApi = true)]
    public virtual async Task<IActionResult> PutDeploymentLogAsync([FromBody] string deploymentLog, CancellationToken cancellationToken)
    {
        // With the default JSON input formatter the body must be a quoted JSON string, not raw
        // text.
        await deploymentDataService.SetDeploymentLogAsync(deploymentLog, cancellationToken).ConfigureAwait(false);

        return Ok();
    }
}
