/*
 * Signs a small ledger in XAdES-T form inside the test process, with a fresh RSA key, a
 * self-signed certificate and a time stamp from an in-process BouncyCastle authority, then runs
 * SignatureVerifier on it as the signature dialog loads files. Sign builds the signed text, Verify
 * writes it to a temporary file and returns the verifier's result rows, and each test compares row
 * statuses by label after changing one part of the signed text. The signed ledger is built once
 * through a Lazy and shared by the tests that read it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Store;
using SignatureVerifier;
using Xunit;

namespace Backend.Tests.SignatureVerifier
{
    /// <summary>
    /// A ledger signed XAdES-T style (enveloped, SignedProperties, SignatureTimeStamp from a local
    /// BouncyCastle TSA) with a test RSA certificate, verified as SignatureInfoDialog does.
    /// </summary>
    public class SignatureVerifierTests
    {
        const string Ds = "http://www.w3.org/2000/09/xmldsig#", Xades = "http://uri.etsi.org/01903/v1.3.2#";
        const string Sha256 = "http://www.w3.org/2001/04/xmlenc#sha256";
        /// <summary>
        /// The content holds non-ASCII characters, which Verify writes back as UTF-8 without a byte
        /// order mark.
        /// </summary>
        const string Ledger = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><edefter:defter xmlns:edefter=\"http://www.edefter.gov.tr\">"
            + "<yevmiye><kayit no=\"1\" borc=\"1500.00\" alacak=\"1500.00\">Kasa ödemesi, çek ŞĞÜ</kayit></yevmiye></edefter:defter>";
        /// <summary>
        /// Signing needs a 2048-bit key pair and a time stamp, so the result is built on first use
        /// and reused; tests that tamper with it work on new strings from Replace or Substring.
        /// </summary>
        static readonly Lazy<string> Signed = new Lazy<string>(() => Sign(Ledger));

        [Fact]
        public void SignedLedgerWithTimeStampVerifiesOk()
        {
            var rows = Verify(Signed.Value);
            Assert.Equal("TEST MALI MUHUR", rows.First(r => r.Label == "İmza Sertifikası").Message);
            foreach (var label in new[] { "Sertifika Geçerlilik Tarihi", "İmza Yapısı", "İmza Tutarlılığı", "Zaman Damgası Geçerliliği" })
                Assert.Equal(VerificationStatus.Ok, rows.Single(r => r.Label == label).Status);
            Assert.DoesNotContain(rows, r => r.Status == VerificationStatus.Nok);
        }

        [Fact]
        public void OneChangedCharacterOfContentGivesNok()
        {
            // Changing one letter of the ledger text breaks the digest of the whole-document
            // reference while SignedInfo and its signature value stay intact, so consistency is
            // Nok but structure stays Ok.
            var rows = Verify(Signed.Value.Replace("Kasa", "Kesa"));
            Assert.Equal(VerificationStatus.Nok, rows.Single(r => r.Label == "İmza Tutarlılığı").Status);
            Assert.Equal(VerificationStatus.Ok, rows.Single(r => r.Label == "İmza Yapısı").Status);
        }

        [Fact]
        public void ChangedSignatureValueGivesNokOnStructureAndTimeStamp()
        {
            var value = "<SignatureValue>";
            var at = Signed.Value.IndexOf(value) + value.Length;
            // The first base64 character after <SignatureValue> is swapped, A becoming B and
            // anything else becoming A, so the value always changes; the time stamp covers the
            // canonical SignatureValue and fails along with it.
            var rows = Verify(Signed.Value.Substring(0, at) + (Signed.Value[at] == 'A' ? 'B' : 'A') + Signed.Value.Substring(at + 1));
            Assert.Equal(VerificationStatus.Nok, rows.Single(r => r.Label == "İmza Yapısı").Status);
            Assert.Equal(VerificationStatus.Nok, rows.Single(r => r.Label == "Zaman Damgası Geçerliliği").Status);
        }

        [Fact]
        public void SignatureMethodOtherThanTheSignedDigestGivesNokOnStructure()
        {
            // Only the SignatureMethod URI inside SignedInfo changes, to SHA-512, so it no longer
            // matches the algorithm the value was computed with.
            var rows = Verify(Signed.Value.Replace("xmldsig-more#rsa-sha256", "xmldsig-more#rsa-sha512"));
            Assert.Equal(VerificationStatus.Nok, rows.Single(r => r.Label == "İmza Yapısı").Status);
        }

        [Fact]
        public void CertificateWithoutKeyUsageIsNotReportedAsUnfitForSigning()
        {
            // Without keyUsage the certificate carries a critical BasicConstraints extension and
            // no KeyUsage extension at all.
            var rows = Verify(Sign(Ledger, keyUsage: false));
            Assert.Equal(VerificationStatus.Ok, rows.Single(r => r.Label == "İmza Yapısı").Status);
            Assert.DoesNotContain(rows, r => r.Label == "İmza Sertifikası" && r.Status == VerificationStatus.Nok);
        }

        [Fact]
        public void EachSignatureOfADocumentIsCheckedWithItsOwnCertificate()
        {
            var doc = new XmlDocument();
            doc.LoadXml(Signed.Value);
            var keys = Keys();
            // A second key and a certificate named TEST ONAY sign only the first signature's
            // SignedProperties; plain SignedXml can resolve that Id here because the first
            // signature is already in the document.
            var signedXml = new SignedXml(doc) { SigningKey = DotNetUtilities.ToRSA((RsaPrivateCrtKeyParameters)keys.Private) };
            signedXml.SignedInfo.SignatureMethod = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";
            signedXml.AddReference(new Reference("#SignedProperties1") { DigestMethod = Sha256 });
            signedXml.KeyInfo.AddClause(new KeyInfoX509Data(DotNetUtilities.ToX509Certificate(
                Certificate(keys, "TEST ONAY", X509Extensions.KeyUsage, new KeyUsage(KeyUsage.DigitalSignature)))));
            signedXml.ComputeSignature();
            doc.DocumentElement.AppendChild(doc.ImportNode(signedXml.GetXml(), true));

            var rows = Verify(doc.OuterXml);
            // Rows for the second signature come later, hence Last; the certificate validity row
            // is expected only once for the two signatures.
            Assert.Equal("TEST ONAY", rows.Last(r => r.Label == "İmza Sertifikası" && r.Status == VerificationStatus.Info).Message);
            Assert.Equal(VerificationStatus.Ok, rows.Last(r => r.Label == "İmza Yapısı").Status);
            Assert.Equal(1, rows.Count(r => r.Label == "Sertifika Geçerlilik Tarihi"));
        }

        [Fact]
        public void UnsignedLedgerGivesNoSignatureFound()
        {
            // A ledger with no signature yields a single Nok row and nothing else.
            var row = Assert.Single(Verify(Ledger));
            Assert.Equal(VerificationStatus.Nok, row.Status);
            Assert.Equal("No Signature Found", row.Message);
        }

        // The lines of SignatureInfoDialog.VerifySignature.
        static List<VerificationResult> Verify(string xml)
        {
            var path = Path.GetTempFileName();
            // The file is written without a byte order mark and deleted in finally, even when
            // loading or verification throws.
            File.WriteAllText(path, xml, new UTF8Encoding(false));
            try
            {
                var doc = new XmlDocument();
                var settings = new XmlReaderSettings { IgnoreWhitespace = true };
                using (var reader = XmlReader.Create(path, settings, new XmlParserContext(null, null, "", XmlSpace.Preserve)))
                {
                    doc.Load(reader);
                    // The verifier is disposed as the using block exits, after Verify has produced
                    // its list.
                    using (var verifier = new global::SignatureVerifier.SignatureVerifier(doc))
                        return verifier.Verify();
                }
            }
            finally { File.Delete(path); }
        }

        static Org.BouncyCastle.X509.X509Certificate Certificate(AsymmetricCipherKeyPair keys, string cn, DerObjectIdentifier oid, Asn1Encodable extension)
        {
            var gen = new X509V3CertificateGenerator();
            // The serial number is the current UTC tick count.
            gen.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
            // Issuer and subject share one common name and the certificate is signed with its own
            // key pair, so it is self-signed.
            gen.SetIssuerDN(new X509Name("CN=" + cn));
            gen.SetSubjectDN(new X509Name("CN=" + cn));
            // Validity runs from one day ago to one year ahead, so a check against the current
            // time passes.
            gen.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            gen.SetNotAfter(DateTime.UtcNow.AddYears(1));
            gen.SetPublicKey(keys.Public);
            // The single extension is marked critical.
            gen.AddExtension(oid, true, extension);
            return gen.Generate(new Asn1SignatureFactory("SHA256WITHRSA", keys.Private));
        }

        static XmlElement Add(XmlNode parent, string prefix, string name, string ns, string text = null)
        {
            // The element is created in the given namespace under the given prefix; returning the
            // appended child lets calls nest, as for SigningCertificate, Cert and CertDigest.
            var e = parent.OwnerDocument.CreateElement(prefix, name, ns);
            if (text != null) e.InnerText = text;
            return (XmlElement)parent.AppendChild(e);
        }

        static AsymmetricCipherKeyPair Keys()
        {
            var kpg = new RsaKeyPairGenerator();
            // Each call draws a new 2048-bit RSA key pair from a fresh SecureRandom.
            kpg.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
            return kpg.GenerateKeyPair();
        }

        static string Sign(string xml, bool keyUsage = true)
        {
            var keys = Keys();
            var cert = keyUsage
                ? Certificate(keys, "TEST MALI MUHUR", X509Extensions.KeyUsage, new KeyUsage(KeyUsage.DigitalSignature | KeyUsage.NonRepudiation))
                : Certificate(keys, "TEST MALI MUHUR", X509Extensions.BasicConstraints, new BasicConstraints(false));
            // The TSA certificate reuses the signer's key pair and carries only the time-stamping
            // extended key usage.
            var tsaCert = Certificate(keys, "TEST TSA", X509Extensions.ExtendedKeyUsage, new ExtendedKeyUsage(KeyPurposeID.IdKPTimeStamping));

            var doc = new XmlDocument();
            doc.LoadXml(xml);
            // QualifyingProperties is created but not inserted into the tree; it reaches the
            // document only inside the signature's ds:Object.
            var props = doc.CreateElement("xades", "QualifyingProperties", Xades);
            props.SetAttribute("Target", "#Signature1");
            var signedProps = Add(props, "xades", "SignedProperties", Xades);
            signedProps.SetAttribute("Id", "SignedProperties1");
            var sigProps = Add(signedProps, "xades", "SignedSignatureProperties", Xades);
            Add(sigProps, "xades", "SigningTime", Xades, XmlConvert.ToString(DateTime.UtcNow, XmlDateTimeSerializationMode.Utc));
            var certDigest = Add(Add(Add(sigProps, "xades", "SigningCertificate", Xades), "xades", "Cert", Xades), "xades", "CertDigest", Xades);
            Add(certDigest, "ds", "DigestMethod", Ds).SetAttribute("Algorithm", Sha256);
            // CertDigest holds the SHA-256 of the certificate's DER encoding, which ties the
            // signed properties to this certificate.
            Add(certDigest, "ds", "DigestValue", Ds, Convert.ToBase64String(SHA256.Create().ComputeHash(cert.GetEncoded())));

            // The subclass resolves #SignedProperties1 to the detached element, since at signing
            // time that element is not yet in the document.
            var signedXml = new XadesSignedXml(doc, signedProps) { SigningKey = DotNetUtilities.ToRSA((RsaPrivateCrtKeyParameters)keys.Private) };
            signedXml.Signature.Id = "Signature1";
            signedXml.SignedInfo.SignatureMethod = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";
            var content = new Reference("") { DigestMethod = Sha256 };
            // The enveloped transform leaves the Signature element out of the whole-document
            // digest, so appending the signature and later its unsigned properties keeps this
            // digest valid.
            content.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            signedXml.AddReference(content);
            var properties = new Reference("#SignedProperties1") { DigestMethod = Sha256, Type = "http://uri.etsi.org/01903#SignedProperties" };
            // The second reference covers only SignedProperties, canonicalized with exclusive C14N
            // and typed as XAdES signed properties.
            properties.AddTransform(new XmlDsigExcC14NTransform());
            signedXml.AddReference(properties);
            // SelectNodes with "." wraps the properties element in a node list for the data
            // object.
            signedXml.AddObject(new DataObject { Data = props.SelectNodes(".") });
            signedXml.KeyInfo.AddClause(new KeyInfoX509Data(DotNetUtilities.ToX509Certificate(cert)));
            signedXml.ComputeSignature();
            // The signature is imported into the document and appended as the last child of the
            // root element.
            doc.DocumentElement.AppendChild(doc.ImportNode(signedXml.GetXml(), true));

            // XAdES-T: a time stamp over the canonical ds:SignatureValue, from a TSA run in process.
            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("ds", Ds);
            ns.AddNamespace("xades", Xades);
            var c14n = new XmlDsigC14NTransform();
            // The XPath selects SignatureValue with its descendants, attributes and namespace
            // nodes, the node-set form the C14N transform needs for a subtree.
            c14n.LoadInput(doc.SelectNodes("(//. | //@* | //namespace::*)[ancestor-or-self::ds:SignatureValue]", ns));
            var stamped = ((MemoryStream)c14n.GetOutput(typeof(Stream))).ToArray();
            var tsa = new TimeStampTokenGenerator(keys.Private, tsaCert, TspAlgorithms.Sha256, "1.2.3.4");
            tsa.SetCertificates(X509StoreFactory.Create("Certificate/Collection", new X509CollectionStoreParameters(new[] { tsaCert })));
            var requestGenerator = new TimeStampRequestGenerator();
            // Asking for the certificate makes the token include the TSA certificate registered
            // above.
            requestGenerator.SetCertReq(true);
            // The request carries the SHA-256 of the canonical SignatureValue bytes.
            var request = requestGenerator.Generate(TspAlgorithms.Sha256, DigestUtilities.CalculateDigest("SHA256", stamped));
            // The token gets serial number 1 and the current UTC time.
            var token = tsa.Generate(request, BigInteger.One, DateTime.UtcNow).GetEncoded();
            // This finds the imported copy of QualifyingProperties inside the appended signature,
            // not the detached original; UnsignedProperties sits outside SignedProperties, so no
            // signed digest covers it.
            var unsigned = Add(doc.SelectSingleNode("//xades:QualifyingProperties", ns), "xades", "UnsignedProperties", Xades);
            var timeStamp = Add(Add(unsigned, "xades", "UnsignedSignatureProperties", Xades), "xades", "SignatureTimeStamp", Xades);
            Add(timeStamp, "xades", "EncapsulatedTimeStamp", Xades, Convert.ToBase64String(token));
            return doc.OuterXml;
        }

        // SignedXml looks up an Id only in the document and the ds:Object elements themselves.
        class XadesSignedXml : SignedXml
        {
            readonly XmlElement signedProperties;
            public XadesSignedXml(XmlDocument doc, XmlElement signedProperties) : base(doc) { this.signedProperties = signedProperties; }
            public override XmlElement GetIdElement(XmlDocument doc, string id)
            {
                // Only the Id SignedProperties1 is redirected; every other Id goes to the base
                // lookup.
                return id == "SignedProperties1" ? signedProperties : base.GetIdElement(doc, id);
            }
        }
    }
}
