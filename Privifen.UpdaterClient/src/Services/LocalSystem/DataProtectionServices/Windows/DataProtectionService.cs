/*
 * Protects byte arrays with an ASP.NET Core data protector and, when unprotecting, falls back to
 * the system data protection service if the protector rejects the data. On that fallback the data
 * is decrypted by the system service, protected again with the data protector, and written to the
 * machine config file as Base64 inside JSON. Later reads of that file can then succeed on the
 * first attempt. Callers get the plaintext on either path.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Privifen.UpdaterClient.Models;
using Privifen.UpdaterClient.Services.SystemDataProtection;
using Microsoft.AspNetCore.DataProtection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Privifen.UpdaterClient.Services.LocalSystem.DataProtectionServices.Windows
{
	public class DataProtectionService : IDataProtectionService
	{
		private readonly ILogger logger;
		private readonly IFileSystem fileSystem;
		private readonly IDataProtector dataProtector;
		private readonly ISystemDataProtectionService systemDataProtectionService;
		private readonly string machineConfigFilePath;

		public DataProtectionService(
			ILogger<DataProtectionService> logger,
			IFileSystem fileSystem,
			IDataProtector dataProtector,
			ISystemDataProtectionService systemDataProtectionService,
			string machineConfigFilePath)
		{
			this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
			this.fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
			this.dataProtector = dataProtector ?? throw new ArgumentNullException(nameof(dataProtector));
			this.systemDataProtectionService = systemDataProtectionService ?? throw new ArgumentNullException(nameof(systemDataProtectionService));
			// An empty path is rejected too, though it is reported as an ArgumentNullException.
			this.machineConfigFilePath = !string.IsNullOrEmpty(machineConfigFilePath) ? machineConfigFilePath : throw new ArgumentNullException(nameof(machineConfigFilePath));
		}

		public byte[] Protect(byte[] plaintext)
		{
			return dataProtector.Protect(plaintext);
		}

		public async Task<byte[]> UnprotectAsync(byte[] protectedData, CancellationToken cancellationToken)
		{
			try
			{
				return dataProtector.Unprotect(protectedData);
			}
			catch (CryptographicException)
			{
				logger.LogInformation("Old machine config found. Migrating encryption method...");

				// Any CryptographicException from the first attempt starts the migration;
				// exceptions from the system service or the file write are not caught here.
				return await MigratePasswordProtectionToV2(protectedData, cancellationToken);
			}
		}

		private async Task<byte[]> MigratePasswordProtectionToV2(byte[] cipherTextBytes, CancellationToken cancellationToken)
		{
			byte[] unprotectedUtf8 = systemDataProtectionService.Unprotect(cipherTextBytes);

			byte[] protectedV2 = dataProtector.Protect(unprotectedUtf8);

			MachineConfig machineConfig = new MachineConfig
			{
				MachineData = Convert.ToBase64String(protectedV2)
			};

			// The whole file is overwritten with a config whose only set property is MachineData.
			await fileSystem.File.WriteAllTextAsync(machineConfigFilePath, JsonConvert.SerializeObject(machineConfig), cancellationToken);

			return unprotectedUtf8;
		}
	}
}
