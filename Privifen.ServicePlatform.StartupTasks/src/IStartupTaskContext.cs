using System.Threading.Tasks;

namespace Privifen.ServicePlatform.StartupTasks;

/// <summary>
/// Represents the state of all registered background startup task services.
/// </summary>
public interface IStartupTaskContext
{
    /// <summary>
    /// Blocks the current thread while waiting for all the startup tasks to run to completion.
    /// </summary>
    /// <returns>A task that represents this operation.</returns>
    Task WaitForCompletion();
}
