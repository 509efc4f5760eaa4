// Stand-in for the maker's EFaturaContracts.NXmlSign, the test-mode ledger signer EDefterLib uses when
// edeftertestsign.dat lies next to it (DefterService.SignEdefterXml). The maker's signer can't be had; this one signs
// for real: an enveloped XAdES-BES signature (RSA-SHA256) with the certificate and key of a PFX file, the
// SignatureValue carrying the given Id, and returns the SignatureValue text.
// The PFX is edeftertestsign.pfx next to this assembly, or the file named by EDEFTER_TEST_PFX; its password is
// EDEFTER_TEST_PFX_PASSWORD (empty when unset). Mono reads PFX files made with
// `openssl pkcs12 -export -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1`; use an RSA key.
// No time stamp is added.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace EFaturaContracts
{
    public class NXmlSign
    {
        private const string XadesNs = "http://uri.etsi.org/01903/v1.3.2#";

        private readonly string _xmlPath;
        private readonly string _signatureValueId;
        private readonly NSignatureSettings _settings;
        private readonly bool _test;

        public NXmlSign(string xmlPath, string signatureValueId, NSignatureSettings settings, bool test)
        {
            _xmlPath = xmlPath;
            _signatureValueId = signatureValueId;
            _settings = settings;
            _test = test;
        }

        public static string PfxPath =>
            Environment.GetEnvironmentVariable("EDEFTER_TEST_PFX")
            ?? Path.Combine(Path.GetDirectoryName(typeof(NXmlSign).Assembly.Location), "edeftertestsign.pfx");

        /// <summary>The test certificate with its key, read from <see cref="PfxPath"/>.</summary>
        public static X509Certificate2 LoadPfx() =>
            new X509Certificate2(PfxPath, Environment.GetEnvironmentVariable("EDEFTER_TEST_PFX_PASSWORD") ?? string.Empty, X509KeyStorageFlags.Exportable);

        /// <summary>Signs the file in place and returns the text of its SignatureValue.</summary>
        public string SignDocument()
        {
            if (!_test)
                throw new NotSupportedException("Only test-mode signing (a PFX key) is available.");

            var cert = LoadPfx();
            var key = cert.GetRSAPrivateKey() ?? throw new CryptographicException("The PFX holds no RSA private key.");

            var doc = new XmlDocument { PreserveWhitespace = true };
            doc.Load(_xmlPath);

            var id = Guid.NewGuid().ToString("N");
            var qualifyingProperties = QualifyingProperties(doc, cert, id);
            var signedXml = new XadesSignedXml(doc, (XmlElement)qualifyingProperties.FirstChild) { SigningKey = key };
            signedXml.Signature.Id = "Signature_" + id;
            signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;
            signedXml.SignedInfo.SignatureMethod = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";

            var docRef = new Reference("") { DigestMethod = "http://www.w3.org/2001/04/xmlenc#sha256" };
            docRef.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            docRef.AddTransform(new XmlDsigExcC14NTransform());
            signedXml.AddReference(docRef);

            var propsRef = new Reference("#SignedProperties_" + id) { DigestMethod = "http://www.w3.org/2001/04/xmlenc#sha256", Type = "http://uri.etsi.org/01903#SignedProperties" };
            propsRef.AddTransform(new XmlDsigExcC14NTransform());
            signedXml.AddReference(propsRef);

            signedXml.AddObject(new DataObject { Data = qualifyingProperties.SelectNodes(".") });

            var keyInfo = new KeyInfo();
            keyInfo.AddClause(new KeyInfoX509Data(cert));
            signedXml.KeyInfo = keyInfo;

            signedXml.ComputeSignature();
            var signature = signedXml.GetXml();
            var signatureValue = (XmlElement)signature.GetElementsByTagName("SignatureValue", SignedXml.XmlDsigNamespaceUrl)[0];
            signatureValue.SetAttribute("Id", _signatureValueId);

            doc.DocumentElement.AppendChild(doc.ImportNode(signature, true));
            using (var writer = XmlWriter.Create(_xmlPath, new XmlWriterSettings { Encoding = new System.Text.UTF8Encoding(false) }))
                doc.Save(writer);

            return signatureValue.InnerText;
        }

        private static XmlElement QualifyingProperties(XmlDocument doc, X509Certificate2 cert, string id)
        {
            XmlElement Xades(string name) => doc.CreateElement("xades", name, XadesNs);
            XmlElement Ds(string name, string text = null)
            {
                var e = doc.CreateElement("ds", name, SignedXml.XmlDsigNamespaceUrl);
                if (text != null) e.InnerText = text;
                return e;
            }

            var qualifying = Xades("QualifyingProperties");
            qualifying.SetAttribute("Target", "#Signature_" + id);
            var signedProps = Xades("SignedProperties");
            signedProps.SetAttribute("Id", "SignedProperties_" + id);
            var sigProps = Xades("SignedSignatureProperties");
            var signingTime = Xades("SigningTime");
            signingTime.InnerText = XmlConvert.ToString(DateTime.Now, XmlDateTimeSerializationMode.Local);

            var digestMethod = Ds("DigestMethod");
            digestMethod.SetAttribute("Algorithm", "http://www.w3.org/2001/04/xmlenc#sha256");
            var certDigest = Xades("CertDigest");
            certDigest.AppendChild(digestMethod);
            using (var sha = SHA256.Create())
                certDigest.AppendChild(Ds("DigestValue", Convert.ToBase64String(sha.ComputeHash(cert.RawData))));
            var issuerSerial = Xades("IssuerSerial");
            issuerSerial.AppendChild(Ds("X509IssuerName", cert.Issuer));
            issuerSerial.AppendChild(Ds("X509SerialNumber", new System.Numerics.BigInteger(UnsignedLittleEndian(cert.GetSerialNumber())).ToString()));
            var certElement = Xades("Cert");
            certElement.AppendChild(certDigest);
            certElement.AppendChild(issuerSerial);
            var signingCertificate = Xades("SigningCertificate");
            signingCertificate.AppendChild(certElement);

            sigProps.AppendChild(signingTime);
            sigProps.AppendChild(signingCertificate);
            signedProps.AppendChild(sigProps);
            qualifying.AppendChild(signedProps);
            return qualifying;
        }

        // GetSerialNumber is little-endian, as BigInteger wants it; a zero byte on top keeps the number positive.
        private static byte[] UnsignedLittleEndian(byte[] serial)
        {
            var bytes = new byte[serial.Length + 1];
            Array.Copy(serial, bytes, serial.Length);
            return bytes;
        }

        /// <summary>Finds the SignedProperties, which are not yet in the document while the signature is computed.</summary>
        private class XadesSignedXml : SignedXml
        {
            private readonly XmlElement _signedProperties;

            public XadesSignedXml(XmlDocument document, XmlElement signedProperties) : base(document)
            {
                _signedProperties = signedProperties;
            }

            public override XmlElement GetIdElement(XmlDocument document, string idValue)
            {
                return base.GetIdElement(document, idValue)
                       ?? (_signedProperties.GetAttribute("Id") == idValue ? _signedProperties : null);
            }
        }
    }
}
