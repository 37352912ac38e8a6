// Stand-in for the game's HTTPS servers (game-api.example, stats.example): the proxy's own test CA, which signs a certificate per host. Not the real service.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace StubServer;

/// <summary>
/// A CA kept as ca.pem and ca.key in a folder: loaded from there if both exist, else made and
/// written there. Server certificates are made on demand and cached per host name.
/// </summary>
public sealed class CertAuthority : IDisposable
{
    private readonly X509Certificate2 ca;
    private readonly ConcurrentDictionary<string, SslStreamCertificateContext> leaves =
        new ConcurrentDictionary<string, SslStreamCertificateContext>(StringComparer.OrdinalIgnoreCase);

    public CertAuthority(string dir)
    {
        Directory.CreateDirectory(dir);
        PemPath = Path.Combine(dir, "ca.pem");
        string keyPath = Path.Combine(dir, "ca.key");
        if (File.Exists(PemPath) && File.Exists(keyPath))
        {
            ca = X509Certificate2.CreateFromPem(File.ReadAllText(PemPath), File.ReadAllText(keyPath));
            return;
        }
        using (ECDsa key = ECDsa.Create(ECCurve.NamedCurves.nistP256))
        {
            var request = new CertificateRequest("CN=Stub Server Test CA, O=Test stand-in", key, HashAlgorithmName.SHA256);
            request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
            request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign, true));
            request.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(request.PublicKey, false));
            ca = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(10));
            File.WriteAllText(keyPath, key.ExportPkcs8PrivateKeyPem());
            if (!OperatingSystem.IsWindows())
            {
                File.SetUnixFileMode(keyPath, UnixFileMode.UserRead | UnixFileMode.UserWrite);
            }
        }
        // Written whole, then moved: a client may be reading this file as its trust store.
        File.WriteAllText(PemPath + ".tmp", ca.ExportCertificatePem() + "\n");
        File.Move(PemPath + ".tmp", PemPath, true);
    }

    public string PemPath { get; }

    /// <summary>The server certificate, with private key, for a DNS host name.</summary>
    public SslStreamCertificateContext GetContext(string host)
    {
        return leaves.GetOrAdd(host, h => SslStreamCertificateContext.Create(
            MakeLeaf(h), new X509Certificate2Collection(ca), offline: true));
    }

    private X509Certificate2 MakeLeaf(string host)
    {
        using (ECDsa key = ECDsa.Create(ECCurve.NamedCurves.nistP256))
        {
            var request = new CertificateRequest("CN=" + host, key, HashAlgorithmName.SHA256);
            var san = new SubjectAlternativeNameBuilder();
            san.AddDnsName(host);
            request.CertificateExtensions.Add(san.Build());
            request.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, false));
            request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature, true));
            request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(
                new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
            request.CertificateExtensions.Add(X509AuthorityKeyIdentifierExtension.CreateFromCertificate(ca, true, false));
            DateTimeOffset notAfter = DateTimeOffset.UtcNow.AddYears(1) < ca.NotAfter ? DateTimeOffset.UtcNow.AddYears(1) : ca.NotAfter;
            byte[] serial = Guid.NewGuid().ToByteArray();
            serial[0] &= 0x7f;
            using (X509Certificate2 bare = request.Create(ca, DateTimeOffset.UtcNow.AddDays(-1), notAfter, serial))
            using (X509Certificate2 withKey = bare.CopyWithPrivateKey(key))
            {
                // A PKCS#12 round trip turns the ephemeral key into one that SslStream can always use.
                return X509CertificateLoader.LoadPkcs12(withKey.Export(X509ContentType.Pkcs12), null);
            }
        }
    }

    public void Dispose()
    {
        foreach (SslStreamCertificateContext leaf in leaves.Values)
        {
            leaf.TargetCertificate.Dispose();
        }
        ca.Dispose();
    }
}
