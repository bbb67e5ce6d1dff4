using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Privifen.ServicePlatform.StartupTasks;

/// <summary>
/// Decorator around an <see cref="IStartupTask"/> implementation that checks for circular dependencies
/// when in a development environment.
/// </summary>
/// <typeparam name="T">Type of the <see cref="IStartupTask"/> being decorated.</typeparam>
internal class ValidatedStartupTask<T> : IStartupTask where T : class, IStartupTask
{
    private readonly IServiceProvider serviceProvider;
    private readonly IHostEnvironment hostEnvironment;
    private readonly T innerTask;

    public ValidatedStartupTask(IServiceProvider serviceProvider, IHostEnvironment hostEnvironment)
    {
        this.serviceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
        this.hostEnvironment = hostEnvironment ?? throw new ArgumentNullException(nameof(hostEnvironment));

        // The check runs only in Development and before the inner task is resolved. A task that
        // needs IStartupTaskContext, directly or through its dependencies, would wait on its own
        // completion, so it fails here instead.
        if (this.hostEnvironment.IsDevelopment())
            DependencyValidator.EnsureTypeDoesNotHaveConstructorArgumentType(typeof(T), typeof(IStartupTaskContext));

        // Resolved as T itself, which every registration path adds as a singleton.
        innerTask = this.serviceProvider.GetRequiredService<T>();
    }

    /// <inheritdoc/>
    public Task RunAsync(CancellationToken cancellationToken)
    {
        return innerTask.RunAsync(cancellationToken);
    }
}
