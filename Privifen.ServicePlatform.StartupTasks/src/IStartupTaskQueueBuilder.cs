using Microsoft.Extensions.DependencyInjection;
using System;

namespace Privifen.ServicePlatform.StartupTasks;

/// <summary>
/// Builder used for constructing a <see cref="StartupTaskQueue"/>.
/// </summary>
public interface IStartupTaskQueueBuilder
{
    /// <summary>
    /// Gets the service collection used by the builder.
    /// </summary>
    public IServiceCollection Services { get; }

    /// <summary>
    /// Adds a type implementing the <see cref="IStartupTask"/> interface to be run in queue.
    /// Tasks are run asynchronously in first added - first executed order.
    /// </summary>
    /// <typeparam name="T">Type of the <see cref="IStartupTask"/>.</typeparam>
    /// <returns>Returns this builder instance.</returns>
    IStartupTaskQueueBuilder EnqueueTask<T>() where T : class, IStartupTask;

    /// <summary>
    /// Adds a task to be run in the queue. Tasks are run asynchronously in first added - first executed order.
    /// </summary>
    /// <typeparam name="T">Type of the <see cref="IStartupTask"/>.</typeparam>
    /// <param name="implementationFactory">A factory function used to create the <see cref="IStartupTask"/> instance.</param>
    /// <returns>Returns this builder instance.</returns>
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="implementationFactory"/> is <c>null</c>.</exception>
    IStartupTaskQueueBuilder EnqueueTask<T>(Func<IServiceProvider, T> implementationFactory) where T : class, IStartupTask;

    /// <summary>
    /// Builds an initialized <see cref="IStartupTask"/> instance which can be used to run registered startup tasks.
    /// </summary>
    /// <param name="serviceProvider">Service provider used to source the task types registered from the builder.</param>
    /// <returns>Returns an <see cref="IStartupTask"/> instance.</returns>
    /// <exception cref="ArgumentNullException"></exception>
    /// <exception cref="InvalidOperationException"></exception>
    IStartupTask Build(IServiceProvider serviceProvider);
}
