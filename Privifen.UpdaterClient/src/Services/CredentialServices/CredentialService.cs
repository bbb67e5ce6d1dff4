/*
 * Builds the NetworkCredential this client authenticates with, using the ClientId from the client
 * config as the user name and a random per-machine password. The password is generated once,
 * protected through IDataProtectionService, Base64-encoded and stored as JSON in a separate
 * machine config file. Later calls read that file back and unprotect it. Reading or creating the
 * file happens under a static semaphore, while decryption runs outside it.
 */
using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Privifen.UpdaterClient.Services.CredentialServices;
using Privifen.UpdaterClient.Services.LocalSystem.DataProtectionServices;
using Privifen.UpdaterClient.Models;
using System.Security.Cryptography;
using System.Net;

namespace Privifen.UpdaterClient.Services.CredentialServices
{
    public class CredentialService : ICredentialService
    {
        /// <summary>
        /// Length factor for the password: GeneratePassword draws strength*3 random bytes, so 10
        /// yields 30 bytes.
        /// </summary>
        private const int MachinePasswordStrength = 10;

        // Requests made at once on first start would otherwise each make and save a password of
        // their own, and the server keeps only the first it sees.
        private static readonly SemaphoreSlim semaphore = new(1);

        private readonly ILogger<CredentialService> logger;
        private readonly Config.IConfigService configService;
        private readonly System.IO.Abstractions.IFileSystem fileSystem;
        private readonly IDataProtectionService dataProtectionService;
        private readonly string machineConfigFilePath;

        public CredentialService(ILogger<CredentialService> logger,
            Config.IConfigService configService,
            System.IO.Abstractions.IFileSystem fileSystem,
            IDataProtectionService dataProtectionService,
            string machineConfigFilePath)
        {
            this.logger = logger ?? throw new System.ArgumentNullException(nameof(logger));
            this.configService = configService ?? throw new System.ArgumentNullException(nameof(configService));
            this.fileSystem = fileSystem ?? throw new System.ArgumentNullException(nameof(fileSystem));
            this.dataProtectionService = dataProtectionService ?? throw new System.ArgumentNullException(nameof(dataProtectionService));
            this.machineConfigFilePath = machineConfigFilePath ?? throw new System.ArgumentNullException(nameof(machineConfigFilePath));
        }

        public async Task<NetworkCredential> GetCredentialAsync(CancellationToken cancellationToken)
        {
            // Fetched before this class's lock is taken; ConfigService uses its own lock, so the
            // two locks are never held together here.
            var config = await this.configService.GetOrCreateConfigAsync(cancellationToken);
            var userName = config.ClientId;
            MachineConfig? machineConfig;
            await semaphore.WaitAsync(cancellationToken);
            try
            {
                machineConfig = await this.GetMachineConfigAsync(cancellationToken);

                // A missing file, or one whose JSON deserializes to null, gets a new password
                // saved in its place.
                if (machineConfig is null)
                {
                    machineConfig = await this.SaveMachineConfigAsync(cancellationToken);

                    this.logger.LogInformation($"Saved machine config for id [{userName}].");
                }
            }
            finally
            {
                semaphore.Release();
            }

            // Runs after the lock is released, since it only reads the MachineData already in
            // memory.
            var password = await this.DecryptPassword(machineConfig, cancellationToken);
            var networkCredential = new NetworkCredential(userName.ToString(), password);

            logger.LogDebug($"Loaded credentials for user [{networkCredential.UserName}].");

            return networkCredential;
        }

        private async Task<MachineConfig?> GetMachineConfigAsync(CancellationToken cancellationToken)
        {
            if (!this.fileSystem.File.Exists(this.machineConfigFilePath))
            {
                return default;
            }

            var jsonString = await fileSystem.File.ReadAllTextAsync(this.machineConfigFilePath, cancellationToken);
            // Uses Newtonsoft Json.NET, the same serializer SaveMachineConfigAsync writes with, so
            // the file format only has to agree between these two methods.
            return JsonConvert.DeserializeObject<MachineConfig?>(jsonString);
        }

        private async Task<MachineConfig> SaveMachineConfigAsync(CancellationToken cancellationToken)
        {
            var config = new MachineConfig()
            {
                MachineData = this.GeneratePassword(MachinePasswordStrength)
            };
            var jsonString = JsonConvert.SerializeObject(config);
            var directory = Path.GetDirectoryName(this.machineConfigFilePath);

            // CreateDirectory does nothing when the directory already exists, so no existence
            // check is needed first.
            this.fileSystem.Directory.CreateDirectory(directory);
            await this.fileSystem.File.WriteAllTextAsync(this.machineConfigFilePath, jsonString, cancellationToken);

            return config;
        }

        private string GeneratePassword(int strength = MachinePasswordStrength)
        {
            using (var rng = RandomNumberGenerator.Create())
            {
                // 30 nonzero random bytes Base64-encode to exactly 40 characters with no '='
                // padding, because the byte count is a multiple of 3. Those 40 characters, not the
                // raw bytes, are the password, and their UTF-8 bytes are what gets protected.
                var password = new byte[strength * 3];
                rng.GetNonZeroBytes(password);
                var passwordBytes = Encoding.UTF8.GetBytes(Convert.ToBase64String(password));
                // The protected bytes are Base64-encoded again so they can be stored as a JSON
                // string in MachineData.
                return Convert.ToBase64String(this.dataProtectionService.Protect(passwordBytes));
            }
        }

        private async Task<SecureString> DecryptPassword(MachineConfig config, CancellationToken cancellationToken)
        {
            // Reverses GeneratePassword: Base64-decode MachineData, unprotect it, then read the
            // UTF-8 bytes back as the 40-character password text.
            var protectedPasswordBytes = Convert.FromBase64String(config.MachineData);
            var passwordBytes = await this.dataProtectionService.UnprotectAsync(protectedPasswordBytes, cancellationToken);

            // Appends each character to a single SecureString, so NetworkCredential receives the
            // password without a managed string of it being built here.
            return Encoding.UTF8.GetChars(passwordBytes).Aggregate(new SecureString(), (acc, ch) =>
            {
                acc.AppendChar(ch);
                return acc;
            });
        }
    }
}
