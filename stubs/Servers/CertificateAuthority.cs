// Stands in for the public certificate authorities that vouch for the remote hosts' TLS certificates:
// a CA made at the first start, whose PEM file the app trusts through SSL_CERT_FILE.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Servers
{
    /// <summary>
    /// A certificate authority, made at the first start, that issues one TLS server certificate per host name.
    /// </summary>
    public class CertificateAuthority
    {
        private readonly X509Certificate2 caCertificate;
        private readonly ConcurrentDictionary<string, X509Certificate2> serverCertificates = new ConcurrentDictionary<string, X509Certificate2>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateAuthority"/> class: the CA in <paramref name="caPath"/>
        /// (its key in caPath + ".key") when both files exist, so a process that already trusts that file keeps trusting
        /// later runs; otherwise a new CA with an ECDSA key, written to those two files as PEM.
        /// </summary>
        /// <param name="caPath">The PEM file of the CA certificate.</param>
        public CertificateAuthority(string caPath)
        {
            var keyPath = caPath + ".key";
            if (File.Exists(caPath) && File.Exists(keyPath))
            {
                caCertificate = X509Certificate2.CreateFromPemFile(caPath, keyPath);
                return;
            }

            using var key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
            var request = new CertificateRequest("CN=Servers stand-in CA", key, HashAlgorithmName.SHA256);
            request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
            request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.CrlSign, true));
            request.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(request.PublicKey, false));
            caCertificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(5));
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(caPath)));
            File.WriteAllText(keyPath, key.ExportPkcs8PrivateKeyPem() + "\n");
            File.WriteAllText(caPath, caCertificate.ExportCertificatePem() + "\n");
        }

        /// <summary>
        /// Gets (making it on first use) the server certificate for a host name.
        /// </summary>
        /// <param name="hostName">The host name.</param>
        /// <returns>The certificate with its private key.</returns>
        public X509Certificate2 GetServerCertificate(string hostName) => serverCertificates.GetOrAdd(hostName, Issue);

        private X509Certificate2 Issue(string hostName)
        {
            using var key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
            var request = new CertificateRequest("CN=" + hostName, key, HashAlgorithmName.SHA256);
            var names = new SubjectAlternativeNameBuilder();
            names.AddDnsName(hostName);
            request.CertificateExtensions.Add(names.Build());
            request.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, false));
            request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature, true));
            request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
            request.CertificateExtensions.Add(X509AuthorityKeyIdentifierExtension.CreateFromCertificate(caCertificate, true, false));
            using var issued = request.Create(caCertificate, DateTimeOffset.UtcNow.AddHours(-1), DateTimeOffset.UtcNow.AddDays(90), RandomNumberGenerator.GetBytes(16));
            using var withKey = issued.CopyWithPrivateKey(key);

            // A round trip through PKCS#12 gives a key that SslStream can use on every platform.
            return X509CertificateLoader.LoadPkcs12(withKey.Export(X509ContentType.Pkcs12), null);
        }
    }
}
