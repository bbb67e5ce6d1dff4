/*
 * Runs startup task queues in a generic host and records their effects in a shared Journal
 * singleton. StartAsync builds and starts the host, then takes the completion of
 * IStartupTaskContext, limited to 20 seconds. The tests check that a queue runs its tasks in order
 * and stops at the first failure, which surfaces through completion. They also check that two
 * queues run concurrently, and that in Development a task reaching IStartupTaskContext through a
 * dependency makes host start throw.
 */
using System.Collections.Concurrent;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Privifen.ServicePlatform.StartupTasks;

namespace Privifen.Tests;

public class StartupTasksTests
{
    public sealed class Journal
    {
        public ConcurrentQueue<string> Entries { get; } = new();
        /// <summary>
        /// RunContinuationsAsynchronously keeps SetResult from running the waiting task's
        /// continuation inline on the signalling queue.
        /// </summary>
        public TaskCompletionSource SecondQueueRan { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);
    }

    public sealed class First(Journal journal) : IStartupTask
    {
        public Task RunAsync(CancellationToken stoppingToken) { journal.Entries.Enqueue("first"); return Task.CompletedTask; }
    }

    public sealed class Failing(Journal journal) : IStartupTask
    {
        public Task RunAsync(CancellationToken stoppingToken) { journal.Entries.Enqueue("failing"); throw new InvalidOperationException("boom"); }
    }

    public sealed class Last(Journal journal) : IStartupTask
    {
        public Task RunAsync(CancellationToken stoppingToken) { journal.Entries.Enqueue("last"); return Task.CompletedTask; }
    }

    /// <summary>Waits for the other queue, so it only ends when both queues run side by side.</summary>
    public sealed class WaitsForOtherQueue(Journal journal) : IStartupTask
    {
        public async Task RunAsync(CancellationToken stoppingToken)
        {
            // The ten-second limit turns a missing signal into a timeout exception instead of a
            // hang.
            await journal.SecondQueueRan.Task.WaitAsync(TimeSpan.FromSeconds(10), stoppingToken);
            journal.Entries.Enqueue("waited");
        }
    }

    public sealed class SignalsOtherQueue(Journal journal) : IStartupTask
    {
        /// <summary>
        /// The entry is written before SetResult, so the journal always reads signalled, then
        /// waited.
        /// </summary>
        public Task RunAsync(CancellationToken stoppingToken) { journal.Entries.Enqueue("signalled"); journal.SecondQueueRan.SetResult(); return Task.CompletedTask; }
    }

    /// <summary>
    /// Helper takes IStartupTaskContext in its constructor, so ReachesContext reaches the context
    /// only through this dependency.
    /// </summary>
    public sealed class Helper(IStartupTaskContext context) { }

    public sealed class ReachesContext(Helper helper) : IStartupTask
    {
        public Task RunAsync(CancellationToken stoppingToken) => Task.CompletedTask;
    }

    private static async Task<(IHost Host, Journal Journal, Task Completion)> StartAsync(Action<IServiceCollection> configure)
    {
        var journal = new Journal();
        var host = new HostBuilder()
            .ConfigureServices(services => { services.AddSingleton(journal); configure(services); })
            .Build();
        await host.StartAsync();
        // WaitAsync limits the wait to 20 seconds, so a stuck queue fails the test instead of
        // hanging it.
        var completion = host.Services.GetRequiredService<IStartupTaskContext>().WaitForCompletion().WaitAsync(TimeSpan.FromSeconds(20));
        // WhenAny waits for completion to end without rethrowing its fault, which leaves the
        // exception for the test to observe.
        await Task.WhenAny(completion);
        return (host, journal, completion);
    }

    [Fact]
    public async Task Queue_runs_its_tasks_in_order_and_a_failing_task_ends_it()
    {
        var (host, journal, completion) = await StartAsync(s => s.AddStartupTaskQueue().EnqueueTask<First>().EnqueueTask<Failing>().EnqueueTask<Last>());
        using (host)
        {
            // "last" is absent: the failing task ended the queue before Last ran.
            Assert.Equal(new[] { "first", "failing" }, journal.Entries);
            // Whoever waits for the startup tasks learns of the failure.
            Assert.Contains("boom", (await Assert.ThrowsAnyAsync<Exception>(() => completion)).Message);
        }
    }

    [Fact]
    public async Task Two_queues_run_side_by_side_and_completion_waits_for_both()
    {
        var (host, journal, completion) = await StartAsync(s =>
        {
            s.AddStartupTaskQueue().EnqueueTask<WaitsForOtherQueue>();
            s.AddStartupTaskQueue().EnqueueTask<SignalsOtherQueue>();
        });
        using (host)
        {
            await completion;
            // "waited" comes second because that queue could only finish after the other queue
            // signalled, which proves the two ran concurrently.
            Assert.Equal(new[] { "signalled", "waited" }, journal.Entries);
        }
    }

    [Fact]
    public async Task In_development_a_task_reaching_the_context_fails_startup()
    {
        var host = new HostBuilder()
            .UseEnvironment("Development")
            .ConfigureServices(s => s.AddSingleton<Helper>().AddStartupTask<ReachesContext>())
            .Build();
        using (host)
        {
            // The failure surfaces from host.StartAsync itself, and its message names
            // IStartupTaskContext.
            var error = await Assert.ThrowsAsync<InvalidOperationException>(() => host.StartAsync());
            Assert.Contains(nameof(IStartupTaskContext), error.Message);
        }
    }
}
