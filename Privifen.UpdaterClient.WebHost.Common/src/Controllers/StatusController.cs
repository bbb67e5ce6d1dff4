using System;
using System.Threading;
using System.Threading.Tasks;
using Privifen.DeviceUpdater.Models.ClientStatus;
using Privifen.UpdaterClient.Services.Status;
using Privifen.UpdaterClient.Worker;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace Privifen.UpdaterClient.WebHost.Common.Controllers;

/// <summary>
/// Client status controller.
/// </summary>
[ApiController]
[AllowAnonymous]
[ApiVersion("1")]
[Route("api/v{version:apiVersion}/[Controller]/")]
public class StatusController : Controller
{
    private readonly ILogger<StatusController> logger;
    private readonly IStatusService statusService;
    private readonly IClientStatusReportingWorker clientStatusReportingWorker;

    /// <summary>
    /// Constructs an instance of <see cref="StatusController"/>.
    /// </summary>
    public StatusController(ILogger<StatusController> logger, IStatusService statusService,
        IClientStatusReportingWorker clientStatusReportingWorker)
    {
        this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        this.statusService = statusService ?? throw new ArgumentNullException(nameof(statusService));
        this.clientStatusReportingWorker = clientStatusReportingWorker ?? throw new ArgumentNullException(nameof(clientStatusReportingWorker));
    }

    /// <summary>
    /// Gets the status of the updater client.
    /// </summary>
    /// <param name="cancellationToken">Cancellation token.</param>
    /// <returns>A <see cref="ClientStatusInfo" /> model.</returns>
    [HttpGet]
    [ProducesResponseType(typeof(ClientStatusInfo), 200)]
    [ProducesResponseType(500)]
    public virtual async Task<IActionResult> GetUpdaterClientStatusAsync(CancellationToken cancellationToken)
    {
        ClientStatusInfo clientStatus = await statusService.GetUpdaterClientStatusAsync(cancellationToken).ConfigureAwait(false);

        return Ok(clientStatus);
    }

    /// <summary>
    /// Sends the client status immediately.
    /// </summary>
    /// <param name="cancellationToken">Cancellation token.</param>
    /// <returns>Result of the request.</returns>
    [HttpPost]
    [ProducesResponseType(200)]
    [ProducesResponseType(typeof(string), 500)]
    public virtual async Task<IActionResult> SendUpdaterClientStatusAsync(CancellationToken cancellationToken)
    {
        try
        {
            await clientStatusReportingWorker.SendClientStatusAsync(cancellationToken).ConfigureAwait(false);
            return Ok();
        }
        catch (Exception e)
        {
            return StatusCode(500, e.Message);
        }
    }

    /// <summary>
    /// Returns the timestamp of the last client status update.
    /// </summary>
    /// <returns>Timestamp as a <see cref="DateTime" />.</returns>
    [HttpGet("timestamp")]
    [ProducesResponseType(typeof(DateTime), 200)]
    [ProducesResponseType(500)]
    public IActionResult GetLastStatusPostTimestampAsync()
    {
        return Ok(clientStatusReportingWorker.LastUpdateCheck);
    }
}
