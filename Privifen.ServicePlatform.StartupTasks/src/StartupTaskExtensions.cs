using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Privifen.ServicePlatform.StartupTasks;

/// <summary>
/// Contains extensions for registering <see cref="IStartupTask"/> implementations with an <see cref="IServiceCollection"/>.
/// </summary>
public static class StartupTaskExtensions
{
    /// <summary>
    /// A dictionary used to keep track of <see cref="StartupTaskQueueBuilder"/> instances associated with
    /// a given <see cref="IServiceCollection"/> instance.
    /// </summary>
    private static readonly Dictionary<IServiceCollection, List<StartupTaskQueueBuilder>> StartupTaskQueueBuilders =
        new Dictionary<IServiceCollection, List<StartupTaskQueueBuilder>>();

    /// <summary>
    /// Registers an <see cref="IStartupTask"/> implementation with the service collection.
    /// </summary>
    /// <typeparam name="T">Type of the <see cref="IStartupTask"/>.</typeparam>
    /// <param name="services">The service collection to register the task with.</param>
    /// <returns>Returns the supplied <paramref name="services"/> instance.</returns>
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="services"/> is <c>null</c>.</exception>
    public static IServiceCollection AddStartupTask<T>(this IServiceCollection services) where T : class, IStartupTask
    {
        ArgumentNullException.ThrowIfNull(services, nameof(services));

        // Uses AddSingleton, not TryAdd, so a second registration of the same T adds another
        // descriptor, and the last one wins when T is resolved.
        services.AddSingleton<T>();
        services.AddStartupTaskServices<T>();

        return services;
    }

    /// <summary>
    /// Registers an <see cref="IStartupTask"/> implementation with the service collection.
    /// </summary>
    /// <typeparam name="T">Type of the <see cref="IStartupTask"/>.</typeparam>
    /// <param name="services">The service collection to register the task with.</param>
    /// <param name="implementationFactory">A factory function used to create the <see cref="IStartupTask"/> instance.</param>
    /// <returns>Returns the supplied <paramref name="services"/> instance.</returns>
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="services"/> or <paramref name="implementationFactory"/> are <c>null</c>.</exception>
    public static IServiceCollection AddStartupTask<T>(this IServiceCollection services, Func<IServiceProvider, T> implementationFactory) where T : class, IStartupTask
    {
        ArgumentNullException.ThrowIfNull(services, nameof(services));
        ArgumentNullException.ThrowIfNull(implementationFactory, nameof(implementationFactory));

        // The factory runs once, on the first resolve of T, and that instance is shared.
        services.AddSingleton<T>(implementationFactory);
        services.AddStartupTaskServices<T>();

        return services;
    }

    /// <summary>
    /// Registers a <see cref="IStartupTaskQueueBuilder"/> to construct queues of one or more <see cref="IStartupTask"/> implementations.
    /// 
    /// Calling this method multiple times results in the creation of multiple executing queues (one per call).
    /// </summary>
    /// <param name="services">The service collection to register queue builder with.</param>
    /// <returns>Returns a instance of <see cref="IStartupTaskQueueBuilder"/> that must be used to specify
    /// what startup tasks are added to the new queue.</returns>
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="services"/> is <c>null</c>.</exception>
    public static IStartupTaskQueueBuilder AddStartupTaskQueue(this IServiceCollection services)
    {
        ArgumentNullException.ThrowIfNull(services, nameof(services));

        // Keyed by the collection instance. Entries are never removed, so the builders stay
        // referenced for the life of the process.
        if (!StartupTaskQueueBuilders.ContainsKey(services))
            StartupTaskQueueBuilders[services] = new List<StartupTaskQueueBuilder>();

        var builders = StartupTaskQueueBuilders[services];

        // Each call creates its own builder and therefore its own queue. Queues run concurrently
        // with each other, and their tasks run in order within each queue.
        var builder = new StartupTaskQueueBuilder(services);
        builders.Add(builder);

        // Add the queue composite service only once when the first builder is added
        if (builders.Count == 1)
        {
            services.AddStartupTask<StartupTaskQueueComposite>(sp => {
                // The cast relies on StartupTaskQueueBuilder.Build returning a StartupTaskQueue.
                return new StartupTaskQueueComposite(builders
                    .Select(b => (StartupTaskQueue)b.Build(sp)) // cast to StartupTaskQueue for expected type
                    .ToArray());
            });
        }

        return builder;
    }

    /// <summary>
    /// Helper method for adding the <see cref="IStartupTaskService"/> implementation to the service collection.
    /// </summary>
    /// <typeparam name="T">Type of the <see cref="IStartupTask"/>.</typeparam>
    /// <param name="services">The service collection to register the service with.</param>
    /// <returns>Returns the supplied <paramref name="services"/> instance.</returns>
    private static IServiceCollection AddStartupTaskServices<T>(this IServiceCollection services) where T : class, IStartupTask
    {
        // ensure the context is only added once
        services.TryAddSingleton<IStartupTaskContext, StartupTaskContext>();

        // register logging components
        services.AddLogging();

        // register types
        services.AddSingleton<ValidatedStartupTask<T>>();
        // The concrete service is the singleton. The IStartupTaskService entry and the hosted
        // service below both resolve this one instance, so the instance the host runs is the one
        // whose TaskCompletionTask the context awaits.
        services.AddSingleton<StartupTaskService<ValidatedStartupTask<T>>>();
        // TryAddEnumerable skips an entry whose implementation type is already listed. Adding the
        // same T twice therefore leaves one entry for the context to wait on.
        services.TryAddSingletonEnumerableFromServiceProvider<IStartupTaskService, StartupTaskService<ValidatedStartupTask<T>>>();

        // register hosted services
        services.AddHostedService(sp => sp.GetRequiredService<StartupTaskService<ValidatedStartupTask<T>>>());

        return services;
    }

    /// <summary>
    /// Registers a service with the service collection if an implementation for it in the
    /// collection is not already present.
    /// </summary>
    /// <typeparam name="TService">Service type that will be added to the collection.</typeparam>
    /// <typeparam name="TImplementation">Type of the service implementation.
    /// Used to find an existing instance of in the collection already registered for this service.</typeparam>
    /// <param name="services">The service collection to update.</param>
    /// <returns>The updated service collection.</returns>
    private static IServiceCollection TryAddSingletonEnumerableFromServiceProvider<TService, TImplementation>(
        this IServiceCollection services) where TService : class where TImplementation : class, TService
    {
        // The descriptor carries a factory instead of a type, so the enumerable entry resolves the
        // existing singleton rather than building a second instance.
        services.TryAddEnumerable(ServiceDescriptor.Singleton<TService, TImplementation>(sp => sp.GetRequiredService<TImplementation>()));
        return services;
    }
}
