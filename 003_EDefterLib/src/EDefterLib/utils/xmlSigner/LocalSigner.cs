/*
 * Builds an enveloped XAdES signature over a whole XML document using a key, certificate and
 * public key held on a PKCS#11 token, and optionally adds a signature time stamp. The constructor
 * checks the token handles and prepares the XadesSignedXml object. SignDocument then opens or
 * reuses the slot, session and login kept in PkcsInfo, reads the certificate, adds the references,
 * key info and signed properties, and appends the finished signature to the document's root. When
 * a time stamp is asked for, GetTimeStamp digests the appended SignatureValue and writes the
 * server's response into UnsignedProperties.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using Microsoft.Xades;
using cipher = EFaturaContracts.NCipherUtility;
using tr.gov.tubitak.uekae.esya.api.asn.pkixtsp;
using tr.gov.tubitak.uekae.esya.api.crypto.alg;
using tr.gov.tubitak.uekae.esya.api.crypto.util;
using tr.gov.tubitak.uekae.esya.api.infra.tsclient;
namespace EDefterLib.utils.xmlSigner
{
    [ComVisible(false)]
    public class LocalSigner
    {
        /// <summary>
        /// SHA-256 algorithm URI, used for both signature references and for the signing
        /// certificate's digest.
        /// </summary>
        private const string DigestMethodSha256 = "http://www.w3.org/2001/04/xmlenc#sha256";
        private X509Certificate2 _certificate;
        private X509Chain _chain;
        private readonly XmlDocument _envelopedSignatureXmlDocument;
        private XadesSignedXml _xadesSignedXml;
        private string _signatureValueId;
        private string _signatureValueIdWithoutPrefix;
        private readonly EDefterLib.Entity.TBLEIMZAREG _signatureSettings;

        

        public PkcsInfo PkcsInfo { get; set; }


        /// <summary>
        /// Fails at once unless all four token handles are set; SEAL_LIBRARY and SEAL_PASSWORD are
        /// not checked here. The stored password is decrypted once for the signer's settings and
        /// again at login.
        /// </summary>
        public LocalSigner(XmlDocument doc, string signatureValueId, EDefterLib.Entity.TBLEIMZAREG signatureSettings)
        {
            _signatureSettings = signatureSettings;
            if (!_signatureSettings.CERTIFICATE_HANDLE.HasValue || !_signatureSettings.PRIVATEKEY_HANDLE.HasValue 
                || !_signatureSettings.PUBLICKEY_HANDLE.HasValue || !_signatureSettings.SLOTID.HasValue)
            {
                throw new Exception("Imza bilgileri tanimlamalari eksik lutfen CERTIFICATE_HANDLE|PRIVATEKEY_HANDLE|PUBLICKEY_HANDLE|SLOTID degerlerini kontrol ediniz");
            }
            _envelopedSignatureXmlDocument = doc;
            _xadesSignedXml = new XadesSignedXml(_envelopedSignatureXmlDocument)
            {
                SignatureSettings = new EFaturaContracts.NSignatureSettings()
                {
                    CertificateHandle = _signatureSettings.CERTIFICATE_HANDLE.Value,
                    LibraryPath = _signatureSettings.SEAL_LIBRARY,
                    Password = cipher.Decrypt<AesManaged>(_signatureSettings.SEAL_PASSWORD),
                    PrivateKeyHandle = _signatureSettings.PRIVATEKEY_HANDLE.Value,
                    PublicKeyHandle = _signatureSettings.PUBLICKEY_HANDLE.Value
                }
            };


            _signatureValueId = signatureValueId;
        }



        /// <summary>
        /// Order matters here: the token session and certificate must exist before references and
        /// key info are built, and the signature must be in the document before GetTimeStamp
        /// searches for it. PKCS#11 errors are turned into readable messages in the catch at the
        /// end.
        /// </summary>
        public void SignDocument(bool withTimeStamp)
        {
            try
            {
                // PkcsInfo can be set from outside, so a slot, session, login state and
                // certificate from an earlier call are reused. Only the Pkcs11Api object is
                // replaced on every call.
                if (this.PkcsInfo == null)
                {
                    this.PkcsInfo = new PkcsInfo();

                }

                this.PkcsInfo.Pkcs11Api = new EFaturaContracts.Pkcs.NPkcs11(_signatureSettings.SEAL_LIBRARY);

                if (this.PkcsInfo.PkcsSlot == null)
                {
                    this.PkcsInfo.PkcsSlot = EFaturaContracts.Helpers.GetUsableSlot(this.PkcsInfo.Pkcs11Api, (uint)_signatureSettings.SLOTID.Value);
                    if (this.PkcsInfo.PkcsSlot == null)
                    {
                        throw new Exception("Cihaz bilgilerine erişilemedi. Cihazınızın takılı ya da bağlantısının yapılı olduğundan emin olunuz");
                    }
                }
                if (this.PkcsInfo.PkcsSession == null)
                {
                    this.PkcsInfo.PkcsSession = this.PkcsInfo.PkcsSlot.OpenSession(false);
                }

                try
                {
                    // A login error is tolerated only when the token says the user is already
                    // logged in; any other return code propagates. In both accepted paths LoggedIn
                    // ends up true.
                    if (!this.PkcsInfo.LoggedIn)
                        this.PkcsInfo.PkcsSession.Login(EFaturaContracts.Native.CKU.CKU_USER, cipher.Decrypt<AesManaged>(_signatureSettings.SEAL_PASSWORD));
                }
                catch (EFaturaContracts.Exceptions.Pkcs11Exception ex)
                {
                    if (ex.RV != EFaturaContracts.Native.CKR.CKR_USER_ALREADY_LOGGED_IN)
                    {
                        throw;
                    }
                }

                this.PkcsInfo.LoggedIn = true;
                _xadesSignedXml.PkcsSession = this.PkcsInfo.PkcsSession;
                _xadesSignedXml.UseConsole = false;

                if (this.PkcsInfo.Certificate2 == null)
                    GetCertificate(this.PkcsInfo.PkcsSession);

                _certificate = this.PkcsInfo.Certificate2;

                // GetCertificate leaves Certificate2 null when the token returns no attributes,
                // which stops signing here.
                if (_certificate == null) throw new Exception("Sertifika bilgisi bulunamadı");
                // An empty Uri with the enveloped-signature transform makes the digest cover the
                // whole document minus the signature itself.
                var reference = new Reference
                {
                    Uri = "",
                    DigestMethod = DigestMethodSha256
                };
                var m_Xd = new XmlDsigEnvelopedSignatureTransform();
                reference.AddTransform(m_Xd);
                _xadesSignedXml.AddReference(reference);

                // Revocation is not checked (NoCheck), so the chain build only tests path
                // building. If it fails, AddCertificateInfoToSignature is skipped and no
                // SigningKey or KeyInfo is set by this class.
                _chain = new X509Chain
                {
                    ChainPolicy =
                    {
                        RevocationFlag = X509RevocationFlag.EntireChain,
                        RevocationMode = X509RevocationMode.NoCheck,
                        UrlRetrievalTimeout = new TimeSpan(0, 0, 30),
                        VerificationFlags = X509VerificationFlags.NoFlag
                    }
                };
                if (_chain.Build(_certificate))
                {
                    AddCertificateInfoToSignature();
                }
                // All ids come from one value: with signatureValueId "X" they become Signature_X,
                // XadesObject_X and SignedPropertiesId_X, and QualifyingProperties targets
                // "#Signature_X".
                _xadesSignedXml.Signature.Id = string.Format("Signature_{0}", _signatureValueId);
                _xadesSignedXml.SignedInfo.CanonicalizationMethod = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315#WithComments";

                var xadesObject = new XadesObject //http://uri.etsi.org/01903/v1.3.2#SignedProperties
                {
                    Id = string.Format("XadesObject_{0}", _signatureValueId),
                    QualifyingProperties =
                {
                    Target = string.Format("#Signature_{0}", _signatureValueId)
                }
                };
                xadesObject.QualifyingProperties.SignedProperties.Id = string.Format("SignedPropertiesId_{0}", _signatureValueId);
                AddSignedSignatureProperties(xadesObject.QualifyingProperties.SignedProperties.SignedSignatureProperties);

                _xadesSignedXml.AddXadesObject(xadesObject);

                // Drops whichever reference is last in SignedInfo at this point, then adds one
                // that points at the SignedProperties element by its id, using exclusive
                // canonicalization.
                _xadesSignedXml.SignedInfo.References.RemoveAt(_xadesSignedXml.SignedInfo.References.Count - 1);
                reference = new Reference
                {
                    DigestMethod = DigestMethodSha256,
                    Type = "http://uri.etsi.org/01903/v1.3.2#SignedProperties",
                    Uri = "#" + xadesObject.QualifyingProperties.SignedProperties.Id
                };
                reference.AddTransform(new XmlDsigExcC14NTransform());
                _xadesSignedXml.AddReference(reference);
                _xadesSignedXml.ComputeSignature();
                _xadesSignedXml.SignatureValueId = _signatureValueId;

                // The signature is appended as the root's last child, which makes its
                // SignatureValue the last match GetTimeStamp finds.
                _envelopedSignatureXmlDocument.DocumentElement.AppendChild(
                    _envelopedSignatureXmlDocument.ImportNode(
                        _xadesSignedXml.GetXml(), true));
                if (withTimeStamp)
                    GetTimeStamp();


            }
            catch (EFaturaContracts.Exceptions.Pkcs11Exception ex)
            {
                // Known PKCS#11 return codes become exceptions with Turkish messages. A
                // CKR_FUNCTION_FAILED is translated only when raised by C_GetSlotList; every other
                // code is rethrown unchanged.
                switch (ex.RV)
                {
                    case EFaturaContracts.Native.CKR.CKR_PIN_INCORRECT:
                        throw new Exception("Hatalı pin");
                    case EFaturaContracts.Native.CKR.CKR_PIN_INVALID:
                        throw new Exception("Pin geçersiz karakterler içermektedir.");
                    case EFaturaContracts.Native.CKR.CKR_PIN_LOCKED:
                        throw new Exception("Pin kilitlendi");
                    case EFaturaContracts.Native.CKR.CKR_PIN_EXPIRED:
                        throw new Exception("Pin süresi doldu");
                    case EFaturaContracts.Native.CKR.CKR_DEVICE_ERROR:
                    case EFaturaContracts.Native.CKR.CKR_DEVICE_REMOVED:
                        throw new Exception("Cihaz hatası. Lütfen cihaza bağlantınız olduğunu kontrol ediniz");
                    case EFaturaContracts.Native.CKR.CKR_OBJECT_HANDLE_INVALID:
                        throw new Exception("Cihaz içerisinde erişilmek istenilen nesne bulunamadı. Ayarlarınızı kontrol ediniz");
                    case EFaturaContracts.Native.CKR.CKR_FUNCTION_FAILED:
                        switch (ex.Method)
                        {
                            case "C_GetSlotList":
                                throw new Exception("Cihaz üzerindeki slot listesi alınamadı. Cihaz ayarlarının düzgün yapıldığını kontrol ediniz");
                            default:
                                throw;
                        }
                    default:
                        throw;
                }
            }
        }

        /// <summary>
        /// Canonicalizes the last ds:SignatureValue in the document, hashes it with SHA-1, sends
        /// the digest to a time-stamp server and stores the DER-encoded ContentInfo of the
        /// response.
        /// </summary>
        private void GetTimeStamp()
        {
            var namespaceManager = new XmlNamespaceManager(_envelopedSignatureXmlDocument.NameTable);
            namespaceManager.AddNamespace("ds", "http://www.w3.org/2000/09/xmldsig#");
            namespaceManager.AddNamespace("xades", "http://uri.etsi.org/01903/v1.3.2#");
            var nl = _envelopedSignatureXmlDocument.SelectNodes("//ds:Signature/ds:SignatureValue", namespaceManager);
            var lastSignatureValueNode = nl[nl.Count - 1];
            string reqXml = lastSignatureValueNode.OuterXml;
            var canonicalizedXmlData = GetCanonical(reqXml);
            var digestRes = DigestUtil.digest(DigestAlg.SHA1, canonicalizedXmlData);


            TSSettings setting = new TSSettings("http://zd.kamusm.gov.tr", 1880, "***");
            TSClient client = new TSClient();
            ETimeStampResponse rsp = client.timestamp(digestRes, setting);
            byte[] ba;
            ba = rsp.getContentInfo().getEncoded();

            CreateUnsignedProperties(namespaceManager, ba);

        }

        /// <summary>
        /// Builds an UnsignedProperties fragment in the XAdES namespace with an empty
        /// EncapsulatedTimeStamp, attaches it under the first QualifyingProperties found, then
        /// fills the base64 of the time-stamp token into it.
        /// </summary>
        private void CreateUnsignedProperties(XmlNamespaceManager nm, byte[] arr)
        {
            // PreserveWhitespace keeps the template's line breaks and indentation when it is
            // imported.
            var doc = new XmlDocument { PreserveWhitespace = true };
            doc.LoadXml("<UnsignedProperties xmlns='http://uri.etsi.org/01903/v1.3.2#'>" +
                "\r\n                    <UnsignedSignatureProperties>" +
                "\r\n                        <SignatureTimeStamp Id='SignatureTimeStamp'>" +
                "\r\n                            <CanonicalizationMethod xmlns='http://www.w3.org/2000/09/xmldsig#' Algorithm='http://www.w3.org/2001/10/xml-exc-c14n#'/>" +
                "\r\n                            <EncapsulatedTimeStamp></EncapsulatedTimeStamp>" +
                "\r\n                        </SignatureTimeStamp>" +
                "\r\n                    </UnsignedSignatureProperties>" +
                "\r\n                </UnsignedProperties>");

            var res = _envelopedSignatureXmlDocument.SelectSingleNode("//ds:Signature/ds:Object/xades:QualifyingProperties", nm);

            res.AppendChild(
                    _envelopedSignatureXmlDocument.ImportNode(doc.ChildNodes[0], true));
            var dn = _envelopedSignatureXmlDocument.SelectSingleNode("//ds:Signature/ds:Object/xades:QualifyingProperties/xades:UnsignedProperties/xades:UnsignedSignatureProperties/xades:SignatureTimeStamp/xades:EncapsulatedTimeStamp",
                nm);
            dn.InnerText = Convert.ToBase64String(arr);

        }

        /// <summary>
        /// Exclusive canonicalization without comments, keeping the ds, xades and edefter prefixes
        /// as inclusive namespaces. The string is fed as UTF-8 bytes and the whole transform output
        /// is read in one Read call.
        /// </summary>
        private byte[] GetCanonical(string xmlData)
        {
            var c14NTransform = new XmlDsigExcC14NTransform(false, "ds xades edefter");
            byte[] reqContainerBytes = Encoding.UTF8.GetBytes(xmlData);
            Stream output;
            byte[] outputBytes;
            using (var reqContainerStream = new MemoryStream(reqContainerBytes))
            {
                c14NTransform.LoadInput(reqContainerStream);
                output = c14NTransform.GetOutput() as Stream;
                outputBytes = new byte[output.Length];
                output.Read(outputBytes, 0, (int)output.Length);
            }

            return outputBytes;
        }

        /// <summary>
        /// Fills the signed XAdES properties: signing certificate reference, local signing time, an
        /// implied-policy flag set to false and a claimed signer role.
        /// </summary>
        private void AddSignedSignatureProperties(SignedSignatureProperties signedSignatureProperties)
        {
            var m = new XmlDocument();


            Cert cert = new Cert()
            {
                IssuerSerial =
                {
                    X509IssuerName = _certificate.IssuerName.Name,
                    X509SerialNumber = Convert.ToUInt64(_certificate.SerialNumber, 16).ToString()
                }
            };

            cert.CertDigest.DigestMethod.Algorithm = DigestMethodSha256;

            var shaHasher = new SHA256Managed();
            // The certificate digest is SHA-256 over the DER bytes of the certificate, matching
            // the algorithm set just above.
            cert.CertDigest.DigestValue = shaHasher.ComputeHash(_certificate.RawData);

            signedSignatureProperties.SigningCertificate.CertCollection.Add(cert);
            signedSignatureProperties.SigningTime = DateTime.Now;
            signedSignatureProperties.SignaturePolicyIdentifier.SignaturePolicyImplied = false;
            ClaimedRole claimedRole = new ClaimedRole();
            m.LoadXml(@"<Role>supplier</Role>");
            // The claimed role is a single Role element with the text supplier, taken from a
            // temporary document.
            claimedRole.AnyXmlElement = (XmlElement)m.FirstChild;
            signedSignatureProperties.SignerRole.ClaimedRoles.ClaimedRoleCollection.Add(claimedRole);
        }

        /// <summary>
        /// Reads modulus and exponent of the token's public key object, turns them into an RSA key,
        /// and fills KeyInfo with issuer name, RSA key value and the certificate plus its subject
        /// name. Indexes 0 and 1 follow the order of the requested attribute list.
        /// </summary>
        private void AddCertificateInfoToSignature()
        {
            var hPublicKey = new EFaturaContracts.Pkcs.ObjectHandle((uint)_signatureSettings.PUBLICKEY_HANDLE.Value);

            var certAttributes = new List<EFaturaContracts.Native.CKA>
            {
            EFaturaContracts.Native.CKA.CKA_MODULUS,
            EFaturaContracts.Native.CKA.CKA_PUBLIC_EXPONENT,
            EFaturaContracts.Native.CKA.CKA_LABEL,
            };
            var attributes = this.PkcsInfo.PkcsSession.GetAttributeValue(hPublicKey, certAttributes);

            // A null result from the token stops signing; an empty list would instead fail at the
            // index access below.
            if (attributes == null) throw new Exception("Özel anahtar bilgisine erişilemedi");

            var rsaParameters = new RSAParameters
            {
                Modulus = attributes[0].GetValueAsByteArray(),
                Exponent = attributes[1].GetValueAsByteArray(),
            };
            var csp = new RSACryptoServiceProvider();
            csp.ImportParameters(rsaParameters);         

            var rsa = csp;
            _xadesSignedXml.SigningKey = rsa;

            var keyInfo = new KeyInfo();
            keyInfo.AddClause(new KeyInfoName(_certificate.IssuerName.Name));
            keyInfo.AddClause(new RSAKeyValue(rsa));
            var x509Data = new KeyInfoX509Data(_certificate);

            x509Data.AddSubjectName(_certificate.SubjectName.Name);
            keyInfo.AddClause(x509Data);

            _xadesSignedXml.KeyInfo = keyInfo;           
        }

        /// <summary>
        /// Reads CKA_VALUE and CKA_LABEL from the configured certificate handle; the first
        /// attribute holds the DER bytes used to build the X509Certificate2.
        /// </summary>
        private void GetCertificate(EFaturaContracts.Pkcs.Session session)
        {
            var c = new EFaturaContracts.Pkcs.ObjectHandle((uint)_signatureSettings.CERTIFICATE_HANDLE.Value);

            var certAttributes = new List<EFaturaContracts.Native.CKA>()
            {
                EFaturaContracts.Native.CKA.CKA_VALUE,
                EFaturaContracts.Native.CKA.CKA_LABEL,
            };
            var attributes = session.GetAttributeValue(c, certAttributes);


            // An empty attribute list leaves PkcsInfo.Certificate2 unset, and SignDocument then
            // throws.
            if (attributes.Count == 0)
                return;

            this.PkcsInfo.Certificate2 = new X509Certificate2(attributes[0].GetValueAsByteArray());
        }



    }
}
