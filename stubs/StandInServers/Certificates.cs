// Stands in for the Fusion certificate authority and the TLS certificates it issues to the
// outside servers: one authority made for the run and kept in the data folder (so restarts reuse
// it), a server certificate for 127.0.0.1 and localhost issued by it at each start, and the
// authority written as FusionRootCA.crt where the program looks for it.
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace StandInServers;

public static class Certificates
{
    /// <summary>
    /// Loads the authority kept in <paramref name="dataFolder"/>, or makes and keeps a new one,
    /// and issues the server certificate from it.
    /// </summary>
    public static (X509Certificate2 Authority, X509Certificate2 Server) LoadOrCreate(string dataFolder)
    {
        string path = Path.Combine(dataFolder, "authority.pfx");
        X509Certificate2 authority;
        if (File.Exists(path))
        {
            authority = X509CertificateLoader.LoadPkcs12FromFile(path, null);
        }
        else
        {
            var request = new CertificateRequest("CN=Stand-in Fusion Root CA", ECDsa.Create(ECCurve.NamedCurves.nistP256), HashAlgorithmName.SHA256);
            request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
            request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.CrlSign, true));
            request.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(request.PublicKey, false));
            using X509Certificate2 made = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(10));
            Directory.CreateDirectory(dataFolder);
            File.WriteAllBytes(path, made.Export(X509ContentType.Pkcs12));
            authority = X509CertificateLoader.LoadPkcs12FromFile(path, null);
        }

        return (authority, IssueServerCertificate(authority));
    }

    /// <summary>
    /// Writes the authority, without its key, as FusionRootCA.crt in <paramref name="folder"/>.
    /// </summary>
    public static void InstallAuthority(X509Certificate2 authority, string folder)
    {
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "FusionRootCA.crt"), authority.ExportCertificatePem());
    }

    private static X509Certificate2 IssueServerCertificate(X509Certificate2 authority)
    {
        using ECDsa key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        var request = new CertificateRequest("CN=127.0.0.1", key, HashAlgorithmName.SHA256);
        var names = new SubjectAlternativeNameBuilder();
        names.AddIpAddress(IPAddress.Loopback);
        names.AddDnsName("localhost");
        request.CertificateExtensions.Add(names.Build());
        request.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, true));
        request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature, true));
        request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension([new Oid("1.3.6.1.5.5.7.3.1")], false));
        request.CertificateExtensions.Add(X509AuthorityKeyIdentifierExtension.CreateFromCertificate(authority, true, false));

        using X509Certificate2 issued = request.Create(authority, DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(30), RandomNumberGenerator.GetBytes(16));
        // Kestrel wants the certificate with its key in one loaded object.
        using X509Certificate2 withKey = issued.CopyWithPrivateKey(key);
        return X509CertificateLoader.LoadPkcs12(withKey.Export(X509ContentType.Pkcs12), null);
    }
}
