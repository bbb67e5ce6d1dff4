/*
 * Extends IWorker with sending client status and a nullable last-check time.
 */
namespace Privifen.UpdaterClient.Worker;

public interface IClientStatusReportingWorker : IWorker
{
    public DateTime? LastUpdateCheck { get; }

    public Task SendClientStatusAsync(CancellationToken cancellationToken);
}
