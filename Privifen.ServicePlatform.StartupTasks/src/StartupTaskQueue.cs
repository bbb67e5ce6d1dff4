using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Privifen.ServicePlatform.StartupTasks;

/// <summary>
/// Implementation of <see cref="IStartupTask"/> that runs a sequence of <see cref="IStartupTask"/> implementations asynchronously, sequentially in order.
/// </summary>
internal class StartupTaskQueue : IStartupTask
{
    private readonly IReadOnlyCollection<IStartupTask> startupTasks;

    /// <summary>
    /// Constructs a new instance of the <see cref="StartupTaskQueue"/> class.
    /// </summary>
    /// <param name="startupTasks">The tasks to run sequentially.</param>
    /// <exception cref="ArgumentNullException"></exception>
    /// <exception cref="ArgumentException"></exception>
    public StartupTaskQueue(IReadOnlyCollection<IStartupTask> startupTasks)
    {
        if (startupTasks == null)
            throw new ArgumentNullException(nameof(startupTasks));

        if (startupTasks.Count <= 0)
            throw new ArgumentException("Must have at least one IStartupTask.", nameof(startupTasks));

        // Stored as given, not copied. Build passes a fresh array.
        this.startupTasks = startupTasks;
    }

    /// <inheritdoc/>
    public async Task RunAsync(CancellationToken stoppingToken)
    {
        foreach (var task in startupTasks)
        {
            // Checked before each task, so the remaining tasks are skipped once shutdown begins. A
            // running task stops only if it observes the token itself. A task that throws ends the
            // queue, and later tasks never run.
            stoppingToken.ThrowIfCancellationRequested();
            await task.RunAsync(stoppingToken).ConfigureAwait(false);
        }
    }
}
