using System.Threading;
using System.Threading.Tasks;

namespace Privifen.UpdaterClient.Services.LocalSystem.DataProtectionServices;

/// <summary>
/// Service for encrypting and decrypting data
/// </summary>
public interface IDataProtectionService
{
    /// <summary>
    /// Encrypt the given data
    /// </summary>
    /// <param name="plaintext"></param>
    /// <returns></returns>
    byte[] Protect(byte[] plaintext);

    /// <summary>
    /// Decrypt the given data
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <param name="protectedData"></param>
    /// <returns></returns>
    Task<byte[]> UnprotectAsync(byte[] protectedData, CancellationToken cancellationToken);
}
