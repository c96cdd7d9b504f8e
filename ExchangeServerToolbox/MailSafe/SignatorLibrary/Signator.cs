using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Cysaren.ExchangeServerToolbox.MailSafe.SignatorLibrary
{
    /// <summary>
    /// Signs archived mails with the certificate of MailSafeEngine.Settings (a .pfx file), so that
    /// a changed mail can be told from the one archived: RSA, SHA-256, PKCS #1, as
    /// "openssl dgst -sha256 -verify" checks it.
    /// </summary>
    public static class Signator
    {
        /// <summary>
        /// The certificate of the settings; null where none is set.
        /// </summary>
        public static X509Certificate2 Certificate
        {
            get
            {
                string file = MailSafeEngine.Settings.SignatureCertificate;
                if (string.IsNullOrEmpty(file))
                    return null;
                return new X509Certificate2(file, MailSafeEngine.Settings.SignatureCertificatePassword);
            }
        }

        /// <summary>
        /// The signature of pData; null where no certificate is set.
        /// </summary>
        public static byte[] Sign(byte[] pData)
        {
            X509Certificate2 certificate = Certificate;
            if (certificate == null)
                return null;
            using (RSA key = certificate.GetRSAPrivateKey())
            {
                if (key == null)
                    throw new CryptographicException(certificate.Subject + ": no private key");
                return key.SignData(pData, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            }
        }
    }
}
