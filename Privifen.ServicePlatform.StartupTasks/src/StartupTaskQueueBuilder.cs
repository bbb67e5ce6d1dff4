using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Privifen.ServicePlatform.StartupTasks;

/// <summary>
/// Implementation of a <see cref="IStartupTaskQueueBuilder"/> used for creating a <see cref="StartupTaskQueue"/>.
/// </summary>
internal class StartupTaskQueueBuilder : IStartupTaskQueueBuilder
{
    public IServiceCollection Services { get; }
    /// <summary>
    /// Holds ValidatedStartupTask&lt;T&gt; types in enqueue order. Build resolves them in the same
    /// order, which becomes the run order.
    /// </summary>
    private readonly List<Type> startupTaskTypes = new List<Type>();

    /// <summary>
    /// Constructs a new instance of the <see cref="StartupTaskQueueBuilder"/> class.
    /// </summary>
    /// <param name="services">The service collection to update task registrations with.</param>
    /// <exception cref="ArgumentNullException"></exception>
    public StartupTaskQueueBuilder(IServiceCollection services)
    {
        this.Services = services ?? throw new ArgumentNullException(nameof(services));
    }

    /// <summary>
    /// Adds a type implementing the <see cref="IStartupTask"/> interface to be run in queue.
    /// Tasks are run asynchronously in first added - first executed order.
    /// </summary>
    /// <typeparam name="T">Type of the <see cref="IStartupTask"/>.</typeparam>
    /// <returns>Returns this builder instance.</returns>
    public IStartupTaskQueueBuilder EnqueueTask<T>() where T : class, IStartupTask
    {
        // T is registered as a singleton so that ValidatedStartupTask<T> can resolve it. Queued
        // tasks are not registered as hosted services; they run only through the queue composite.
        Services.AddSingleton<T>();

        Services.AddSingleton<ValidatedStartupTask<T>>();
        // The queue stores the wrapper, not T, so the Development dependency check also applies to
        // queued tasks. Enqueueing the same T twice resolves the same singleton twice, so it runs
        // twice.
        startupTaskTypes.Add(typeof(ValidatedStartupTask<T>));

        return this;
    }

    /// <summary>
    /// Adds a task to be run in the queue. Tasks are run asynchronously in first added - first executed order.
    /// </summary>
    /// <typeparam name="T">Type of the <see cref="IStartupTask"/>.</typeparam>
    /// <param name="implementationFactory">A factory function used to create the <see cref="IStartupTask"/> instance.</param>
    /// <returns>Returns this builder instance.</returns>
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="implementationFactory"/> is <c>null</c>.</exception>
    public IStartupTaskQueueBuilder EnqueueTask<T>(Func<IServiceProvider, T> implementationFactory) where T : class, IStartupTask
    {
        if (implementationFactory == null)
            throw new ArgumentNullException(nameof(implementationFactory));

        Services.AddSingleton<T>(implementationFactory);
        Services.AddSingleton<ValidatedStartupTask<T>>();
        startupTaskTypes.Add(typeof(ValidatedStartupTask<T>));

        return this;
    }

    /// <summary>
    /// Builds an initialized <see cref="StartupTaskQueue"/> instance which can be used to run staged startup tasks.
    /// </summary>
    /// <param name="serviceProvider">Service provider used to source the task types registered from the builder.</param>
    /// <returns>Returns a <see cref="StartupTaskQueue"/> instance.</returns>
    /// <exception cref="ArgumentNullException"></exception>
    /// <exception cref="InvalidOperationException"></exception>
    public IStartupTask Build(IServiceProvider serviceProvider)
    {
        if (serviceProvider == null)
            throw new ArgumentNullException(nameof(serviceProvider));

        // Resolution happens when the composite is resolved, so the Development check for each
        // queued task also runs then. The composite is resolved when the host resolves its hosted
        // services.
        var startupTasks = startupTaskTypes
            .Select(t => (IStartupTask)serviceProvider.GetRequiredService(t))
            .ToArray();

        // A queue created without any EnqueueTask call fails here, at resolve time rather than at
        // registration.
        if (startupTasks.Length == 0)
            throw new InvalidOperationException("No IStartupTasks were registered with the IStartupTaskQueueBuilder. Did you forget to call EnqueueTask?");

        return new StartupTaskQueue(startupTasks);
    }
}
