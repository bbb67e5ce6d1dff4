/*
 * Loads and saves the updater client config as a JSON file at a fixed path. The first time the
 * file is read it is created with a fresh random ClientId and a default service URI. A static
 * SemaphoreSlim serializes every read and write across all instances in the process.
 * SetConfigAsync overwrites the file and then runs every registered change listener, while
 * GetOrCreateConfigAsync notifies no one, even when it creates the file.
 */
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Privifen.UpdaterClient.Models;

namespace Privifen.UpdaterClient.Services.Config
{
    public class ConfigService : IConfigService
    {
        /// <summary>
        /// Static, so all ConfigService instances share this one lock rather than one per object; a
        /// count of 1 makes it a mutex.
        /// </summary>
        private static readonly SemaphoreSlim semaphore = new(1);

        private readonly ILogger<ConfigService> logger;
        private readonly IFileSystem fileSystem;
        private readonly string configFilePath;
        private readonly List<Func<CancellationToken, Task>> configChangeListeners;

        /// <exception cref="System.ArgumentNullException"></exception>
        public ConfigService(ILogger<ConfigService> logger,
            IFileSystem fileSystem,
            string configFilePath)
        {
            this.logger = logger ?? throw new System.ArgumentNullException(nameof(logger));
            this.fileSystem = fileSystem ?? throw new System.ArgumentNullException(nameof(fileSystem));
            this.configFilePath = configFilePath ?? throw new System.ArgumentNullException(nameof(configFilePath));

            this.configChangeListeners = new List<Func<CancellationToken, Task>>();
        }

        public async Task<UpdaterClientConfig> GetOrCreateConfigAsync(CancellationToken cancellationToken)
        {
            // If cancellation throws here, before the try, nothing is released because nothing was
            // taken.
            await semaphore.WaitAsync(cancellationToken);

            try
            {
                if (fileSystem.File.Exists(configFilePath))
                {
                    this.logger.LogDebug($"Reading client config from file at path [{{ConfigPath}}]", this.configFilePath);

                    using (var fileStream = this.fileSystem.FileStream.New(this.configFilePath, FileMode.Open))
                    {
                        // Returning from inside the try still runs the finally, so the lock is
                        // released after the read has finished.
                        return await JsonSerializer.DeserializeAsync<UpdaterClientConfig>(fileStream, cancellationToken: cancellationToken);
                    }
                }

                this.logger.LogInformation("Generating new client config.");

                // First-run defaults: because ClientId is random, a missing or deleted file gives
                // this client a new identity.
                var config = new UpdaterClientConfig()
                {
                    ClientId = Guid.NewGuid(),
                    DeviceUpdaterServiceUri = new Uri("https://updater-service.example/deviceupdater/", UriKind.Absolute)
                };

                //Ensure the directory exists before writing the file
                var directoryName = Path.GetDirectoryName(this.configFilePath);

                if (directoryName != null && !this.fileSystem.Directory.Exists(directoryName))
                {
                    this.fileSystem.Directory.CreateDirectory(directoryName);
                }

                // FileMode.Create truncates any existing file, so the written JSON replaces its
                // whole contents.
                using (var fileStream = this.fileSystem.FileStream.New(this.configFilePath, FileMode.Create))
                {
                    await JsonSerializer.SerializeAsync(fileStream, config, cancellationToken: cancellationToken);
                }

                return config;
            }
            finally
            {
                semaphore.Release();
            }
        }

        public async Task<bool> SetConfigAsync(UpdaterClientConfig config, CancellationToken cancellationToken)
        {
            //Ensure the directory exists before writing the file
            var directoryName = Path.GetDirectoryName(this.configFilePath);

            await semaphore.WaitAsync(cancellationToken);

            try
            {
                if (directoryName != null && !this.fileSystem.Directory.Exists(directoryName))
                {
                    this.fileSystem.Directory.CreateDirectory(directoryName);
                }

                using (var fileStream = this.fileSystem.FileStream.New(this.configFilePath, FileMode.Create))
                {
                    await JsonSerializer.SerializeAsync(fileStream, config, cancellationToken: cancellationToken);
                }
            }
            finally
            {
                semaphore.Release();
            }

            // Listeners run after the lock is released, so one that calls GetOrCreateConfigAsync
            // doesn't block on the non-reentrant semaphore. They run concurrently, and any
            // listener that throws faults this call even though the file has already been written.
            await Task.WhenAll(this.configChangeListeners.Select(a => a(cancellationToken)));

            return true;
        }

        public void RegisterAsyncChangeListener(Func<CancellationToken, Task> action)
        {
            // Listeners are kept in a plain list: a delegate added twice is invoked twice, and
            // Remove drops only one entry.
            this.configChangeListeners.Add(action);
        }

        public void UnregisterAsyncChangeListener(Func<CancellationToken, Task> action)
        {
            this.configChangeListeners.Remove(action);
        }
    }
}
