using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Privifen.ServicePlatform.StartupTasks;

/// <summary>
/// Implementation of <see cref="IStartupTaskService"/> used by the <see cref="StartupTaskExtensions"/> class.
/// </summary>
/// <typeparam name="T">Type of the <see cref="IStartupTask"/> being wrapped.</typeparam>
internal class StartupTaskService<T> : BackgroundService, IStartupTaskService where T : class, IStartupTask
{
    private readonly T innerTask;
    private readonly ILogger<StartupTaskService<T>> logger;
    /// <summary>
    /// RunContinuationsAsynchronously keeps code that awaits TaskCompletionTask, such as
    /// WaitForCompletion, from running inline on this service's thread when the result is set.
    /// </summary>
    private readonly TaskCompletionSource<object?> taskCompletionSource = new TaskCompletionSource<object?>(TaskCreationOptions.RunContinuationsAsynchronously);

    /// <inheritdoc/>
    public Task TaskCompletionTask => taskCompletionSource.Task;

    /// <summary>
    /// Constructs a new instance of the <see cref="StartupTaskService{T}"/> class.
    /// </summary>
    /// <param name="innerTask">The task being wrapped by this service.</param>
    /// <param name="logger">Logger to write log messages to.</param>
    /// <exception cref="ArgumentNullException"></exception>
    public StartupTaskService(T innerTask, ILogger<StartupTaskService<T>> logger)
    {
        this.innerTask = innerTask ?? throw new ArgumentNullException(nameof(innerTask));
        this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    /// <inheritdoc/>
    protected override Task ExecuteAsync(CancellationToken stoppingToken)
    {
        // we create a new task here to guarantee asynchrony
        // for this task even if the inner task completes synchronously
        return Task.Run(() => ExecuteAsyncCore(stoppingToken));
    }

    /// <summary>
    /// Executes the wrapped startup task asynchronously.
    /// </summary>
    /// <param name="stoppingToken">Cancellation token used to stop executing the task.</param>
    /// <returns>A task the represents this operation.</returns>
    private async Task ExecuteAsyncCore(CancellationToken stoppingToken)
    {
        // An OperationCanceledException thrown while stoppingToken is not cancelled falls through
        // to the general catch and is treated as an error.
        try
        {
            await innerTask.RunAsync(stoppingToken).ConfigureAwait(false);
            // Set only after the inner task finishes without throwing.
            taskCompletionSource.TrySetResult(null);
        }
        catch (OperationCanceledException ex) when (stoppingToken.IsCancellationRequested)
        {
            // Stop requested from host, ignore this
            logger.LogInformation(ex, "Application shutdown requested. {ServiceName} is stopping.", typeof(T).Name);
            // Not rethrown, so ExecuteAsync ends normally on shutdown. TaskCompletionTask ends
            // faulted and carries this cancellation exception.
            taskCompletionSource.SetException(ex);
        }
        catch (Exception ex)
        {
            logger.LogCritical(ex, "{ServiceName} encountered an error.", typeof(T).Name);
            // Set before the rethrow, so WaitForCompletion sees the failure even though the host
            // handles the rethrown exception.
            taskCompletionSource.SetException(ex);
            // Rethrown so the BackgroundService task faults.
            // HostOptions.BackgroundServiceExceptionBehavior then decides whether the host stops.
            throw;
        }
    }
}
