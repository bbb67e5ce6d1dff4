using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Privifen.ServicePlatform.StartupTasks;
using Privifen.UpdaterClient.Worker;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;

namespace Privifen.UpdaterClient.WebHost.Common.BackgroundServices;

/// <summary>
/// Manages the life cycle of the updater client components after startup.
/// </summary>
public class UpdaterClientLifeCycle : BackgroundService
{
    private readonly ILogger<UpdaterClientLifeCycle> logger;
    private readonly IStartupTaskContext startupTaskContext;
    private readonly IEnumerable<IWorker> workers;

    /// <summary>
    /// Constructs a <see cref="UpdaterClientLifeCycle" />.
    /// </summary>
    /// <param name="logger">A logger for this application life cycle manager.</param>
    /// <param name="startupTaskContext">Manages the sequential startup of the application.</param>
    /// <param name="workers">Updater client workers to start up.</param>
    public UpdaterClientLifeCycle(ILogger<UpdaterClientLifeCycle> logger, IStartupTaskContext startupTaskContext,
        IEnumerable<IWorker> workers)
    {
        this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        this.startupTaskContext = startupTaskContext ?? throw new ArgumentNullException(nameof(startupTaskContext));
        this.workers = workers ?? throw new ArgumentNullException(nameof(workers));
    }

    /// <summary>
    /// This method is called when the <see cref="IHostedService" /> starts. The implementation should return a task
    /// that represents the lifetime of the long-running operation(s) being performed.
    /// </summary>
    /// <param name="cancellationToken">Indicates that the start process has been aborted.</param>
    /// <returns>Task that runs until the service exits.</returns>
    protected override async Task ExecuteAsync(CancellationToken cancellationToken)
    {
        logger.LogInformation("Waiting for startup tasks to complete.");
        await startupTaskContext.WaitForCompletion().ConfigureAwait(false);

        logger.LogInformation("Starting workers...");
        await Task.WhenAll(workers.Select(worker => worker.ExecuteAsync(cancellationToken)).ToArray()).ConfigureAwait(false);
    }
}
