namespace Privifen.UpdaterClient.Worker;

public interface IServerDeploymentMonitoringWorker : IWorker
{
    /// <summary>
    /// Gets the DateTime of the last time the updater checked for a new update.
    /// It is null if the updater has not yet ran.
    /// </summary>
    public DateTime? LastUpdateCheck { get; }

    /// <summary>
    /// Exposed beside ExecuteAsync, so a single fetch can be triggered directly.
    /// </summary>
    public Task FetchDeploymentInfoAsync(CancellationToken cancellationToken);
}
