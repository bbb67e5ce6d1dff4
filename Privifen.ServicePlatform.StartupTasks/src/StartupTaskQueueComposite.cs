using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Privifen.ServicePlatform.StartupTasks;

/// <summary>
/// Implementation of <see cref="IStartupTask"/> that runs a multiple <see cref="IStartupTask"/> implementations concurrently.
/// </summary>
internal class StartupTaskQueueComposite : IStartupTask
{
    private readonly IReadOnlyCollection<StartupTaskQueue> queues;

    /// <summary>
    /// Constructs a new instance of the <see cref="StartupTaskQueueComposite"/> class.
    /// </summary>
    /// <param name="queues">Collection of <see cref="StartupTaskQueue"/> instances to be run concurrently.</param>
    /// <exception cref="ArgumentNullException"></exception>
    /// <exception cref="ArgumentException"></exception>
    public StartupTaskQueueComposite(IReadOnlyCollection<StartupTaskQueue> queues)
    {
        if (queues == null)
            throw new ArgumentNullException(nameof(queues));

        if (queues.Count <= 0)
            throw new ArgumentException("Must have at least one StartupTaskQueue.", nameof(queues));

        this.queues = queues;
    }

    /// <inheritdoc/>
    public async Task RunAsync(CancellationToken stoppingToken)
    {
        // Task.Run starts each queue on the thread pool, so a queue whose first task runs
        // synchronously does not delay the start of the others. If the token is already cancelled,
        // Task.Run never starts the queue, and that queue's task is cancelled.
        var whenAllTask = Task.WhenAll(queues.Select(q => Task.Run(() => q.RunAsync(stoppingToken), stoppingToken)));

        try
        {
            await whenAllTask.ConfigureAwait(false);
        }
        catch (Exception)
        {
            // Rethrows the AggregateException that holds every queue's failure, not just the first
            // one that await surfaces. When only cancellations occurred, Exception is null and the
            // original exception is rethrown.
            if(whenAllTask.Exception != null)
                throw whenAllTask.Exception;
            else
                throw;
        }
    }
}
