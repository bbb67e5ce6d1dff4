using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Privifen.ServicePlatform.StartupTasks;

/// <summary>
/// Implementation of <see cref="IStartupTaskContext"/> that represents the state of all
/// registered background startup task services.
/// </summary>
internal class StartupTaskContext : IStartupTaskContext
{
    private readonly IReadOnlyCollection<IStartupTaskService> startupTaskServices;
    private readonly ILogger<StartupTaskContext> logger;
    private readonly Lazy<Task> lazyWaitForCompletion;

    /// <inheritdoc/>
    public Task WaitForCompletion() => lazyWaitForCompletion.Value;

    /// <summary>
    /// Constructs a new instance of the <see cref="StartupTaskContext"/> class.
    /// </summary>
    /// <param name="startupTaskServices">The collection of startup task services being run by the host.</param>
    /// <param name="logger">The logger to write log messages to.</param>
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="startupTaskServices"/> or <paramref name="logger"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentException">Thrown when <paramref name="startupTaskServices"/> is empty.</exception>
    public StartupTaskContext(IEnumerable<IStartupTaskService> startupTaskServices, ILogger<StartupTaskContext> logger)
    {
        if (startupTaskServices == null)
            throw new ArgumentNullException(nameof(startupTaskServices));

        // Copied once so that the empty check and the later WhenAll see the same services.
        this.startupTaskServices = startupTaskServices.ToArray();

        // With no services, WhenAll would complete at once and report success without any startup
        // task having run.
        if (this.startupTaskServices.Count <= 0)
            throw new ArgumentException("Must contain at least one IStartupTaskService.", nameof(startupTaskServices));

        this.logger = logger ?? throw new ArgumentNullException(nameof(logger));

        // Lazy, so every caller of WaitForCompletion shares one task, and the WhenAll is built on
        // the first call rather than in the constructor.
        lazyWaitForCompletion = new Lazy<Task>(WaitForTasksCompleteAsync);
    }

    /// <summary>
    /// Blocks the current thread while waiting for all the startup tasks to run to completion.
    /// </summary>
    /// <returns>A task that represents this operation.</returns>
    private async Task WaitForTasksCompleteAsync()
    {
        var whenAllTask = Task.WhenAll(startupTaskServices.Select(service => service.TaskCompletionTask));

        try
        {
            // Failures are logged and rethrown, so the returned task fails when a startup task
            // failed or was cancelled.
            await whenAllTask.ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // await rethrows only the first inner exception, while whenAllTask.Exception
            // aggregates all of them. When the tasks were only cancelled, Exception is null and
            // the caught exception is logged instead.
            if(whenAllTask.Exception != null)
                logger.LogError(whenAllTask.Exception, "Startup tasks threw exceptions.");
            else
                logger.LogError(ex, "Startup tasks threw exceptions.");
            throw;
        }
    }
}
