/*
 * Keeps the registration secret on disk, encrypted with ASP.NET Core Data Protection. The
 * ciphertext sits in a file named dars and the key ring in a sibling dars-keyring folder.
 * SetSecretAsync writes the file once and refuses to overwrite it, while GetSecretAsync reads and
 * decrypts it. Both methods build a fresh provider over the same key-ring folder with the same
 * purpose string, which lets one method unprotect what the other protected.
 */
using Privifen.Identity.AppRegistration.Abstractions;
using Microsoft.AspNetCore.DataProtection;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Privifen.Identity.AppRegistration.Internal.SecretProviders;

internal class DataProtectionIdentityAppRegistrationSecretProvider : IIdentityAppRegistrationSecretProvider
{
    private const string ProtectorPurpose = "dynamic-app-registration-secret";
    private readonly string secretFilePath;
    private readonly string keyRingFolderPath;

    public DataProtectionIdentityAppRegistrationSecretProvider(string? folderPath)
    {
        if (string.IsNullOrWhiteSpace(folderPath))
        {
            throw new ArgumentException("Cannot be null or whitespace.", nameof(folderPath));
        }

        // Example: a base folder X gives X/dars for the ciphertext and X/dars-keyring for the
        // keys.
        secretFilePath = Path.Combine(folderPath, "dars");
        keyRingFolderPath = Path.Combine(folderPath, "dars-keyring");
    }

    public async Task<string> GetSecretAsync(CancellationToken cancellationToken)
    {
        if (!SecretExists)
        {
            throw new InvalidOperationException($"Cannot retrieve secret from missing secret file '{secretFilePath}'.");
        }

        var dataProtectionProvider = DataProtectionProvider.Create(new DirectoryInfo(keyRingFolderPath));
        var protector = dataProtectionProvider.CreateProtector(ProtectorPurpose);

        var protectedSecret = await File.ReadAllTextAsync(secretFilePath, cancellationToken)
            .ConfigureAwait(false);
        // Unprotect throws CryptographicException if the keys in the key-ring folder are gone or
        // the file was altered. The facade turns that exception into a failed result.
        var secret = protector.Unprotect(protectedSecret);

        return secret;
    }

    internal async Task SetSecretAsync(string? secret, CancellationToken cancellationToken)
    {
        if (string.IsNullOrWhiteSpace(secret))
        {
            throw new ArgumentException("Cannot be null or empty.", nameof(secret));
        }

        // Once a write has succeeded, every later call ends here, so replacing the secret means
        // deleting the file first.
        if (SecretExists)
        {
            throw new InvalidOperationException($"Cannot overwrite existing secret file '{secretFilePath}'.");
        }

        var dataProtectionProvider = DataProtectionProvider.Create(new DirectoryInfo(keyRingFolderPath));
        var protector = dataProtectionProvider.CreateProtector(ProtectorPurpose);

        var protectedSecret = protector.Protect(secret);

        await File.WriteAllTextAsync(secretFilePath, protectedSecret, cancellationToken)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Tests only for the ciphertext file; the key-ring folder is not checked.
    /// </summary>
    internal bool SecretExists => File.Exists(secretFilePath);
}
