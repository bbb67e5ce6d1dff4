/*
 * Wraps an ASP.NET Core data protector so callers can protect and unprotect byte arrays through
 * the shared service interface.
 */
using Microsoft.AspNetCore.DataProtection;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Privifen.UpdaterClient.Services.LocalSystem.DataProtectionServices.Linux
{
	public class DataProtectionService : IDataProtectionService
	{
		private readonly IDataProtector dataProtector;

		public DataProtectionService(IDataProtector dataProtector)
		{
			this.dataProtector = dataProtector ?? throw new ArgumentNullException(nameof(dataProtector));
		}

		public byte[] Protect(byte[] plaintext)
		{
			return dataProtector.Protect(plaintext);
		}

		public Task<byte[]> UnprotectAsync(byte[] protectedData, CancellationToken cancellationToken)
		{
			// Unprotect runs before the task is made, so its exceptions are thrown by this call
			// itself rather than through the returned task.
			return Task.FromResult(dataProtector.Unprotect(protectedData));
		}
	}
}
