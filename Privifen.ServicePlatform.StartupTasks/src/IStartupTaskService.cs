using System.Threading.Tasks;

namespace Privifen.ServicePlatform.StartupTasks;

/// <summary>
/// Represents a background service that provides startup task completion functionality.
///
/// Intended for internal use only, do not expose publicly.
/// </summary>
internal interface IStartupTaskService
{
    /// <summary>
    /// Task that gets completed/canceled/throws exception when the startup task completes/is canceled/throws exception respectively.
    /// </summary>
    Task TaskCompletionTask { get; }
}
