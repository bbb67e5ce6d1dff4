namespace Privifen.ServicePlatform.Http.Internal;

/// <summary>
/// Provides extension methods for working with <see cref="Task"/> objects.
/// </summary>
internal static class TaskExtensions
{
    /// <summary>
    /// Attaches a <see cref="Task.ContinueWith(Action{Task}, CancellationToken, TaskContinuationOptions, TaskScheduler)"/>
    /// continuation to the specified <paramref name="task"/> for the purpose
    /// of observing any <see cref="Exception"/> objects thrown by the <paramref name="task"/>.
    /// </summary>
    /// <remarks>
    /// Use this on a <see cref="Task"/> when you are doing something other than awaiting or
    /// explicitly waiting for it in order to consume possible <see cref="Exception"/> objects
    /// the task could throw.
    /// <para>
    /// When a <see cref="Task"/> throws an <see cref="Exception"/> that isn't consumed
    /// by the calling code via awaiting or explicitly waiting for the <see cref="Task"/>,
    /// the <see cref="Exception"/> will be thrown on the <see cref="TaskScheduler.UnobservedTaskException"/>
    /// event when the <see cref="Task"/> is garbage collected.
    /// This could impact the stability and reliability of the application.
    /// </para>
    /// </remarks>
    /// <param name="task">
    /// The <see cref="Task"/> whose <see cref="Exception"/> objects you
    /// want to observe when the <see cref="Task"/> is garbage collected.
    /// </param>
    public static void AttachExceptionObservationContinuation(this Task task)
    {
        // The null check comes before ContinueWith, which is an instance call on task.
        ArgumentNullExceptionExtensions.ThrowIfNull(task, nameof(task));

        // NotOnRanToCompletion runs the continuation only when the task faulted or was cancelled.
        // ExecuteSynchronously and the Default scheduler avoid both a thread hop and the caller's
        // context. CancellationToken.None stops the continuation from being skipped.
        task.ContinueWith(completedTask =>
        {
            // Reading Exception marks a fault as observed, so it is not raised on
            // UnobservedTaskException. For a cancelled task the value is null.
            _ = completedTask.Exception;
        }, CancellationToken.None,
            TaskContinuationOptions.NotOnRanToCompletion | TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
    }
}
