using System.Threading;
using System.Threading.Tasks;

namespace Privifen.ServicePlatform.StartupTasks;

/// <summary>
/// Ensures a task is executed during startup of the Web Host.
/// </summary>
public interface IStartupTask
{
    /// <summary>
    /// Runs a task asynchronously.
    /// </summary>
    /// <param name="stoppingToken">A cancellation token that can be used for terminating the task early.</param>
    /// <returns>Returns a task that represents the running of the task.</returns>
    Task RunAsync(CancellationToken stoppingToken);
}
