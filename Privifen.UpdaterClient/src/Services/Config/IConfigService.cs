using Privifen.UpdaterClient.Models;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Privifen.UpdaterClient.Services.Config;

/// <summary>
/// Manages creating or updating the UpdaterClient's local configuration
/// </summary>
public interface IConfigService
{
    /// <summary>
    /// Gets the <see cref="UpdaterClientConfig"/> from the local disk if it exists.
    /// If it doesn't exist, creates a new one and saves it to disk.
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public Task<UpdaterClientConfig> GetOrCreateConfigAsync(CancellationToken cancellationToken);
    public Task<bool> SetConfigAsync(UpdaterClientConfig config, CancellationToken cancellationToken);
    /// <summary>
    /// Unregister with the same delegate that was registered; a lambda written again is a different
    /// delegate.
    /// </summary>
    public void RegisterAsyncChangeListener(Func<CancellationToken, Task> action);
    public void UnregisterAsyncChangeListener(Func<CancellationToken, Task> action);
}
