/*
 * Declares the single cancellable asynchronous entry point that worker interfaces inherit.
 */
namespace Privifen.UpdaterClient.Worker;

public interface IWorker
{
    public Task ExecuteAsync(CancellationToken cancellationToken);
}
