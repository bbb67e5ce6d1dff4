/*
 * Declares a single method that maps protected bytes to plain bytes.
 */
namespace Privifen.UpdaterClient.Services.SystemDataProtection;

public interface ISystemDataProtectionService
{
    public byte[] Unprotect(byte[] encryptedData);
}
