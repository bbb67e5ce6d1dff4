namespace Privifen.UpdaterClient.Utility;

/// <summary>
/// Runs an asynchronous factory on the first request and hands its result to every later caller.
/// A failed or cancelled run is not kept, so the next caller runs the factory again.
/// </summary>
public sealed class AsyncLazy<T>
{
    private readonly Func<CancellationToken, Task<T>> factory;
    private readonly object sync = new();
    private Task<T>? valueTask;

    public AsyncLazy(Func<CancellationToken, Task<T>> factory)
    {
        this.factory = factory ?? throw new ArgumentNullException(nameof(factory));
    }

    public Task<T> GetValueAsync(CancellationToken cancellationToken)
    {
        lock (sync)
        {
            if (valueTask is null || valueTask.IsFaulted || valueTask.IsCanceled)
            {
                valueTask = factory(cancellationToken);
            }

            return valueTask.WaitAsync(cancellationToken);
        }
    }
}
