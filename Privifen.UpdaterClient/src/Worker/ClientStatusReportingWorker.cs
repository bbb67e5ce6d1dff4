/*
 * Periodically reads the local updater client status and puts it to the server, recording the time
 * of the last successful put. ExecuteAsync calls SendClientStatusAsync, logs any failure without
 * leaving the loop, and then waits the configured interval. LastUpdateCheck reads the tick count
 * that SendClientStatusAsync writes; both sides use Interlocked so callers on other threads always
 * see a whole 64-bit value.
 */
using Privifen.UpdaterClient.Options;
using Privifen.UpdaterClient.Services.Server;
using Privifen.UpdaterClient.Services.Status;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Privifen.UpdaterClient.Worker;

public class ClientStatusReportingWorker(
    ILogger<ClientStatusReportingWorker> logger,
    IStatusService statusService,
    IServerService serverService,
    IOptions<ServiceSettings> serviceSettings)
    : IClientStatusReportingWorker
{
    private readonly ILogger<ClientStatusReportingWorker> logger = logger ?? throw new ArgumentNullException(nameof(logger));
    private readonly IStatusService statusService = statusService ?? throw new ArgumentNullException(nameof(statusService));
    private readonly IServerService serverService = serverService ?? throw new ArgumentNullException(nameof(serverService));
    /// <summary>
    /// The null-conditional chain makes construction throw when the options wrapper or its Value is
    /// null, so the loop never runs without an interval.
    /// </summary>
    private readonly TimeSpan clientStatusSendInterval = serviceSettings?.Value?.ClientStatusSendInterval ?? throw new ArgumentNullException(nameof(serviceSettings));

    private long lastUpdateTicks; // Cannot be readonly because it is used in Interlocked.Exchange

    public DateTime? LastUpdateCheck
    {
        get
        {
            var ticks = Interlocked.Read(ref lastUpdateTicks);
            // Zero marks "never succeeded", so the property is null until the first successful
            // put. After a put at 10:00 local time it returns 10:00 with Kind Unspecified, because
            // only the tick count is stored.
            return ticks == 0 ? null : new(ticks);
        }
    }

    /// <inheritdoc />
    public async Task ExecuteAsync(CancellationToken cancellationToken)
    {
        while (!cancellationToken.IsCancellationRequested)
        {
            try
            {
                await SendClientStatusAsync(cancellationToken);
            }
            catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
            {
                logger.LogInformation("Cancellation was requested by stopping token");
            }
            catch (HttpRequestException ex)
            {
                var statusCodeMessage = ex.StatusCode is not null
                    ? $"Status Code [{(int)ex.StatusCode}]."
                    : string.Empty;

                logger.LogWarning("Status request to server was unsuccessful. {statusCodeMessage} Message [{exceptionMessage}]", statusCodeMessage, ex.Message);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "An unexpected error occurred while trying to send status to server");
            }

            // This runs after every outcome, including the logged cancellation case. With a
            // cancelled token the delay throws at once, so the loop ends with an
            // OperationCanceledException leaving ExecuteAsync.
            await Task.Delay(clientStatusSendInterval, cancellationToken);
        }
    }

    public async Task SendClientStatusAsync(CancellationToken cancellationToken)
    {
        var clientStatusInfo = await statusService.GetUpdaterClientStatusAsync(cancellationToken)
                               ?? throw new NullReferenceException("Failed to get local UpdaterClient status.");

        await serverService.PutUpdaterClientStatusAsync(clientStatusInfo, cancellationToken);
        // The time is stamped only after the put returns. A failed put, or a null local status
        // (thrown above and logged as an error by ExecuteAsync), leaves the previous time in
        // place.
        Interlocked.Exchange(ref lastUpdateTicks, DateTime.Now.Ticks);
        logger.LogInformation("Successfully posted status to server.");
    }
}
