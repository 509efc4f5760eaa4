/*
 * Holds a signer's RSA public key, taken from an X.509 certificate, from a separately supplied
 * modulus and exponent, or from both. HasPublicKey accepts either source, GetRsaKey prefers the
 * certificate's RSA key, and HasIntegrity checks that the two sources agree when both are present.
 * The string Set methods decode Base64 before storing.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Asn1.Pkcs;
using System.Xml;
namespace SignatureVerifier
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class XmlSigner
    {
        public X509Certificate Cert;

        /// <summary>
        /// Null until SetExponent is called; this and RsaModulus must both be set to count as a key
        /// without a certificate.
        /// </summary>
        public BigInteger RsaExponent { get; private set; } = null;
        public BigInteger RsaModulus { get; private set; } = null;

        public XmlSigner() : base()
        {
        }

        /// <summary>
        /// Example: if the certificate holds an EC key and the modulus and exponent are set, the
        /// certificate key is not RSA, so a key is built from the modulus and exponent.
        /// </summary>
        public RsaKeyParameters GetRsaKey()
        {
            if (!HasPublicKey())
            {
                return null;
            }
            if ((Cert != null) && (Cert.GetPublicKey() is RsaKeyParameters))
            {
                return ((RsaKeyParameters)Cert.GetPublicKey());
            }
            else
            {
                return new RsaKeyParameters(false, RsaModulus, RsaExponent);
            }
        }

        /// <summary>
        /// Apart from the no-key case, only a full comparison can give false. If the modulus and
        /// exponent are not both set, or there is no certificate, or its key is not RSA, nothing is
        /// cross-checked and the result is true.
        /// </summary>
        public bool HasIntegrity()
        {
            if (!HasPublicKey())
            {
                return false;
            }
            else if (Cert != null && Cert.GetPublicKey() is RsaPrivateCrtKeyParameters)
            {
                return true;
            }
            else if (!(RsaModulus != null && RsaExponent != null && Cert != null) || !(Cert.GetPublicKey() is RsaKeyParameters))
            {
                return true;
            }
            else
            {
                RsaKeyParameters rsa_key = (RsaKeyParameters)Cert.GetPublicKey();

                if (rsa_key.Modulus.CompareTo(RsaModulus) != 0)
                {
                    return false;
                }
                return rsa_key.Exponent.CompareTo(RsaExponent) == 0;
            }
        }

        public bool HasPublicKey()
        {
            if (RsaModulus != null && RsaExponent != null)
            {
                return true;
            }
            if ((Cert != null) && (Cert.GetPublicKey() is RsaKeyParameters))
            {
                return true;
            }
            if ((Cert != null) && (Cert.GetPublicKey() is RsaPrivateCrtKeyParameters))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The node text must be a Base64-encoded certificate; malformed Base64 throws
        /// FormatException.
        /// </summary>
        internal static X509Certificate ParseCertificate(XmlNode certNode)
        {
            X509CertificateParser certParser = new X509CertificateParser();
            return certParser.ReadCertificate(Convert.FromBase64String(certNode.InnerText));
        }

        public void SetCertificate(string data)
        {
            X509CertificateParser certParser = new X509CertificateParser();
            Cert = certParser.ReadCertificate(Convert.FromBase64String(data));
        }

        public void SetCertificate(X509Certificate cert)
        {
            Cert = cert;
        }

        public void SetExponent(string data)
        {
            SetExponent(Convert.FromBase64String(data));
        }

        /// <summary>
        /// Sign 1 reads the bytes as an unsigned big-endian magnitude, so a leading byte of 0x80 or
        /// more never makes the value negative. Example: 01 00 01 gives 65537.
        /// </summary>
        public void SetExponent(byte[] data)
        {
            RsaExponent = new BigInteger(1, data);
        }

        public void SetModulus(string data)
        {
            SetModulus(Convert.FromBase64String(data));
        }

        public void SetModulus(byte[] data)
        {
            RsaModulus = new BigInteger(1, data);
        }
    }
}
