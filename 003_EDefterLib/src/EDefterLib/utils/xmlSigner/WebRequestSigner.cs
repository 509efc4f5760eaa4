using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using EDefterLib.Exceptions;
using EFaturaContracts;
using EFaturaContracts.Result;

namespace EDefterLib.utils.xmlSigner
{
    /// <summary>
    /// Signs a GIB web service request the way WS-Security asks: an XML signature over the SOAP body (Body_Id) and
    /// the wsu:Timestamp (Timestamp_Id), put into the wsse:Security header, whose key info points at the
    /// BinarySecurityToken EdRequestBuilder added. The key is the one that belongs to the device's signer
    /// certificate (the certificate itself, or its entry in the user's certificate store).
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class WebRequestSigner
    {
        private const string WsseNs = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        private const string WsuNs = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";

        private readonly XmlDocument _soapDocument;
        private readonly GetDeviceInfoResult _deviceInfo;
        private readonly string _tokenId;

        public WebRequestSigner(XmlDocument soapDocument, NSignatureSettings signatureSettings, GetDeviceInfoResult deviceInfo, string tokenId)
        {
            _soapDocument = soapDocument;
            _deviceInfo = deviceInfo;
            _tokenId = tokenId;
        }

        public void SignDocument()
        {
            var certificate = _deviceInfo.DeviceInfo.Slots.First().SignerCertificates.First().SignerCertificate;
            var signedXml = new WsuSignedXml(_soapDocument) { SigningKey = GetPrivateKey(certificate) };
            signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;
            signedXml.SignedInfo.SignatureMethod = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";
            foreach (var id in new[] { "Body_Id", "Timestamp_Id" })
            {
                var reference = new Reference("#" + id) { DigestMethod = "http://www.w3.org/2001/04/xmlenc#sha256" };
                reference.AddTransform(new XmlDsigExcC14NTransform());
                signedXml.AddReference(reference);
            }

            var tokenReference = _soapDocument.CreateElement("wsse", "SecurityTokenReference", WsseNs);
            var tokenLink = _soapDocument.CreateElement("wsse", "Reference", WsseNs);
            tokenLink.SetAttribute("URI", "#" + _tokenId);
            tokenLink.SetAttribute("ValueType", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-x509-token-profile-1.0#X509v3");
            tokenReference.AppendChild(tokenLink);
            signedXml.KeyInfo = new KeyInfo();
            signedXml.KeyInfo.AddClause(new KeyInfoNode(tokenReference));

            signedXml.ComputeSignature();
            var security = _soapDocument.GetElementsByTagName("Security", WsseNs)[0];
            security.AppendChild(_soapDocument.ImportNode(signedXml.GetXml(), true));
        }

        private static AsymmetricAlgorithm GetPrivateKey(X509Certificate2 certificate)
        {
            if (certificate.HasPrivateKey)
                return certificate.GetRSAPrivateKey();
            using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadOnly);
                var match = store.Certificates.Find(X509FindType.FindByThumbprint, certificate.Thumbprint, false)
                    .Cast<X509Certificate2>().FirstOrDefault(c => c.HasPrivateKey);
                if (match == null)
                    throw new NException("İmza sertifikasının özel anahtarına ulaşılamadı");
                return match.GetRSAPrivateKey();
            }
        }

        /// <summary>Finds the referenced parts by their wsu:Id as well as by a plain Id.</summary>
        private class WsuSignedXml : SignedXml
        {
            public WsuSignedXml(XmlDocument document) : base(document)
            {
            }

            public override XmlElement GetIdElement(XmlDocument document, string idValue)
            {
                return base.GetIdElement(document, idValue)
                       ?? document.SelectNodes("//*[@*]").Cast<XmlElement>().FirstOrDefault(e => e.GetAttribute("Id", WsuNs) == idValue);
            }
        }
    }
}
