/*
 * Verifies the XML digital signatures in a loaded XmlDocument and reports the outcome as one flat
 * list of VerificationResult entries. Verify finds each Signature element under the known
 * signature namespaces and runs a fixed chain for it. GetObjectReference sorts the SignedInfo
 * references, GetXadesInfo reads the XAdES properties, GetPublicKey picks the signer certificate,
 * and then either an ECDSA check through SignedXml or an RSA check that recovers and compares the
 * SignedInfo digest runs. UpdateInformation and BuildResults then turn the match state into
 * labelled messages. Each step reads instance fields written by the step before it, so the call
 * order matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Tsp;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Digest = SignatureVerifier.Digest;

namespace SignatureVerifier
{
    /// <summary>
    /// Not exposed to COM. One instance wraps one document, and the per-signature state below is
    /// overwritten for every Signature element that Verify processes.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class SignatureVerifier : IDisposable
    {
        /// <summary>
        /// Every Reference under the current SignedInfo, in document order, already processed;
        /// GetXadesInfo uses their start nodes to decide which SignedProperties are actually
        /// signed.
        /// </summary>
        private readonly List<XmlReference> _references = new List<XmlReference>();
        /// <summary>
        /// Shared across all signatures and never cleared, so a second call to Verify appends to
        /// the entries from the first.
        /// </summary>
        private readonly List<VerificationResult> _verificationResults = new List<VerificationResult>();
        private readonly NameSpacesUtil _nameSpaceUtil = new NameSpacesUtil();

        private List<NameSpacesUtil.NameSpaceInfo> _nsList = new List<NameSpacesUtil.NameSpaceInfo>();

        /// <summary>
        /// The document being verified; Dispose(true) sets it to null, after which Verify cannot
        /// run.
        /// </summary>
        private XmlDocument _document;
        /// <summary>
        /// The ds namespace prefix of the current Signature, always ending in a colon, prepended to
        /// every ds element name in later XPath queries.
        /// </summary>
        private string _prefix;
        /// <summary>
        /// Namespace context built from the document's NameTable and passed to every SelectNodes
        /// call, so the prefixes used in queries must be registered here first.
        /// </summary>
        private XmlDsigContext _xmlDsigContext;
        private XmlNode _signatureNode;
        private XmlNode _signedInfoNode;
        private XmlNode _signatureValueNode;

        private XmlSigner _xmlSigner;
        /// <summary>
        /// Digest of the signing certificate read from XAdES SigningCertificate; GetPublicKey uses
        /// it to pick the signer among several certificates.
        /// </summary>
        private Digest _xadesCertDigest;
        private XmlNode _xadEsSignedProperties;
        private XmlNode _xadEsUnsignedProperties;
        private SignatureType _signatureType;

        private Canonicalization _canonicalization;
        private SignatureMethod _signatureMethod;

        private XadesSigner _xadesSigner;
        private XadesMatch _xadesMatch;
        private string _hashOfSign = null;
        private string _hashOfFile = null;

        private readonly List<XmlReference> _outReferences = new List<XmlReference>();
        private readonly List<XmlReference> _otherReferences = new List<XmlReference>();
        private readonly List<XmlReference> _internalSigned = new List<XmlReference>();
        private readonly List<X509Certificate> _certificates = new List<X509Certificate>();
        /// <summary>
        /// Set when an integrity check throws or cannot reach a decision; UpdateInformation folds
        /// it into matchAttributes.
        /// </summary>
        private bool _otherIntegrityFailures;
        private bool _isTs;
        private TstInfo _tstInfo;
        /// <summary>
        /// Signing time taken from XAdES SigningTime; null when it is absent or unparsable, which
        /// suppresses the certificate-validity entry in BuildResults.
        /// </summary>
        private DateTime? _signinTimeDateTime = null;

        /// <summary>
        /// Only stores the document; all parsing happens in Verify.
        /// </summary>
        public SignatureVerifier(XmlDocument doc)
        {
            _document = doc;
        }

        /// <summary>
        /// Candidate certificates for the current signature, collected from XAdES CertificateValues
        /// and from KeyInfo; cleared at the start of each signature.
        /// </summary>
        public List<X509Certificate> Certificates { get { return _certificates; } }

        public List<VerificationResult> Verify()
        {
            // Namespace discovery must run before any query, because the prefixes it finds are
            // registered in the context and used to build every XPath string.
            _nsList = _nameSpaceUtil.searchNameSpaces(_document);
            _xmlDsigContext = new XmlDsigContext((NameTable)_document.NameTable, null);
            var isExist = _nsList.Any(nameSpaceInfo => nameSpaceInfo.name == "");

            // When the document declares no namespace with an empty name, an empty-prefix mapping
            // is added so the context still holds one.
            if (!isExist)
            {
                _xmlDsigContext.AddNamespace(string.Empty, "");
            }

            _nameSpaceUtil.AddDsNameSpaces(_xmlDsigContext, _nsList);

            var nodes = new List<XmlNode>();

            foreach (NameSpacesUtil.NameSpaceInfo nameSpaceInfo in _nameSpaceUtil.signatureNS)
            {
                // An empty namespace name gives an empty prefix, so the query becomes //Signature
                // rather than //:Signature.
                string prefix = nameSpaceInfo.name + (nameSpaceInfo.name != "" ? ":" : "");
                // The // axis searches the whole document, so nested or enveloped signatures are
                // found wherever they sit.
                var signatures = _document.SelectNodes("//" + prefix + "Signature", _xmlDsigContext);

                var signatureNodes = signatures;
                signatureNodes = signatures;
                if (signatureNodes != null && signatureNodes.Count > 0)
                {
                    foreach (XmlNode node in signatureNodes)
                    {
                        // The same element can match under more than one signature namespace
                        // entry; the Contains check keeps each Signature only once.
                        if (nodes.Contains(node)) { continue; }
                        nodes.Add(node);
                    }
                }
            }



            // With no Signature found, only this Nok entry is returned, because the loop below has
            // nothing to iterate.
            if (nodes.Count == 0)
            {
                _verificationResults.Add(new VerificationResult() { Status = VerificationStatus.Nok, Message = "No Signature Found" });
            }
            foreach (XmlNode signatureNode in nodes)
            {
                // The prefix comes from the Signature element's own namespace URI, so signatures
                // using different ds prefixes are each queried with the right one.
                _prefix = XmlUtilities.GetPrefix(_nsList, signatureNode.NamespaceURI) + ":";

                _signatureNode = signatureNode;
                // Per-signature state is reset here so values from a previous signature cannot
                // leak into the certificate choice or the timestamp checks.
                _otherIntegrityFailures = false;
                _certificates.Clear();
                _xadesCertDigest = null;
                _signinTimeDateTime = null;

                var xmlNodes = _signatureNode.SelectNodes("./" + _prefix + "SignedInfo", _xmlDsigContext);
                if (xmlNodes == null || (xmlNodes.Count == 0))
                {
                    _verificationResults.Add(new VerificationResult() { Status = VerificationStatus.Nok, Message = "SignedInfo not found" });
                    // break ends the whole loop, so any later signatures are not checked and the
                    // list gathered so far is returned.
                    break;
                }

                var nodez = _signatureNode.SelectNodes("./" + _prefix + "SignatureValue", _xmlDsigContext);
                if (nodez == null || (nodez.Count == 0))
                {
                    _verificationResults.Add(new VerificationResult() { Status = VerificationStatus.Nok, Message = "SignatureValue not found" });
                    break;
                }

                _signedInfoNode = xmlNodes[0];
                _signatureValueNode = nodez[0];
                // Fresh signer holders per signature; GetPublicKey fills _xmlSigner and the
                // integrity checks record their results on _xadesSigner.
                _xmlSigner = new XmlSigner();
                _xadesSigner = new XadesSigner();

                // Must run before GetXadesInfo, which matches SignedProperties against the
                // references collected here.
                GetObjectReference(_signedInfoNode);

                // Must run before GetPublicKey because it sets _xadesCertDigest and adds the XAdES
                // embedded certificates to Certificates.
                GetXadesInfo();

                if (GetPublicKey())
                {
                    _xadesSigner.Cert = _xmlSigner.Cert;
                    // The key type of the chosen certificate decides the path: EC keys go through
                    // SignedXml, any other key through the manual RSA digest recovery.
                    if (_xadesSigner.Cert.GetPublicKey() is ECPublicKeyParameters)
                    {
                        CheckSignedInfoIntegrityForECDSA(_document);
                    }
                    else
                        CheckSignedInfoIntegrity();

                    UpdateInformation();
                    BuildResults();
                }
                else
                {
                    // A missing or unusable key also stops the loop, so later signatures are
                    // skipped.
                    _verificationResults.Add(new VerificationResult() { Status = VerificationStatus.Nok, Message = "PublicKey not found" });
                    break;
                }
            }

            return _verificationResults;
        }

        /// <summary>
        /// Processes every Reference of SignedInfo and sorts them into external objects, internal
        /// objects and the rest, which UpdateInformation later judges separately.
        /// </summary>
        private void GetObjectReference(XmlNode signedInfo)
        {
            var xmlNodes = signedInfo.SelectNodes(_prefix + "Reference", _xmlDsigContext);
            // When there are no references, the Nok entry is added and the lists are left as they
            // are.
            if (xmlNodes == null || (xmlNodes.Count == 0))
            {
                _verificationResults.Add(new VerificationResult() { Status = VerificationStatus.Nok, Message = "References not found" });
                return;
            }

            _references.Clear();
            foreach (XmlNode node in xmlNodes)
            {
                var reference = new XmlReference(node, _prefix, _xmlDsigContext, _signatureNode, _nameSpaceUtil);
                reference.Process();
                _references.Add(reference);
            }

            _outReferences.Clear();
            _otherReferences.Clear();
            _internalSigned.Clear();
            foreach (var xmlReference in _references)
            {
                // A reference lands in exactly one of the three lists according to its
                // internalType.
                if (xmlReference.internalType == XmlReference.Type.EXTERNAL_OBJECT)
                {
                    _outReferences.Add(xmlReference);
                    continue;
                }
                if (xmlReference.internalType == XmlReference.Type.INTERNAL_OBJECT)
                {
                    _internalSigned.Add(xmlReference);
                    continue;
                }
                _otherReferences.Add(xmlReference);

            }
            // Fallback when nothing was classed as internal or external: the remaining references
            // flagged isData are also treated as the signed data, so a signature whose data sits
            // among the other references still gets matchData. They stay in _otherReferences as
            // well.
            if ((_internalSigned.Count == 0) && (_outReferences.Count == 0) && (_otherReferences.Count > 0))
            {
                foreach (var xmlReference in _otherReferences)
                {
                    if (!xmlReference.isData) { continue; }
                    _internalSigned.Add(xmlReference);
                }
            }

        }

        /// <summary>
        /// Collects the RSA key value and candidate certificates from KeyInfo, chooses the signer
        /// certificate, and returns true only when _xmlSigner reports both a public key and
        /// integrity.
        /// </summary>
        private bool GetPublicKey()
        {
            // Modulus and Exponent are optional; when present they are stored for the RSA match
            // used below when several certificates exist.
            var nodes = _signatureNode.SelectNodes("./" + _prefix + "KeyInfo/" + _prefix + "KeyValue/" + _prefix + "RSAKeyValue/" + _prefix + "Modulus", _xmlDsigContext);
            if (nodes != null && nodes.Count > 0)
            {
                _xmlSigner.SetModulus(nodes[0].InnerText);
            }

            nodes = _signatureNode.SelectNodes("./" + _prefix + "KeyInfo/" + _prefix + "KeyValue/" + _prefix + "RSAKeyValue/" + _prefix + "Exponent", _xmlDsigContext);
            if (nodes != null && nodes.Count > 0)
            {
                _xmlSigner.SetExponent(nodes[0].InnerText);
            }

            nodes = _signatureNode.SelectNodes("./" + _prefix + "KeyInfo/" + _prefix + "X509Data/" + _prefix + "X509Certificate", _xmlDsigContext);

            // With no X509Data certificate, KeyInfo is tried as a WS-Security
            // SecurityTokenReference whose uri points at a token element elsewhere in the same
            // document.
            if (nodes == null || !(nodes.Count > 0))
            {
                var wsse = XmlUtilities.GetPrefix(_nsList, "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd");
                nodes = _signatureNode.SelectNodes("./" + _prefix + "KeyInfo/" + wsse + ":SecurityTokenReference/" + wsse + ":Reference", _xmlDsigContext);
                if (nodes != null && nodes.Count > 0)
                {
                    var node = nodes[0];
                    var attribute = XmlUtilities.GetGenericAttribute(node, "uri");
                    var id = XmlUtilities.GetIdFromLocalUri(attribute.Value);
                    var target = XmlUtilities.getNode4Uri(attribute.Value, node.OwnerDocument); ;
                    // The target is used only if it is in the WS-Security namespace and declares
                    // Base64Binary encoding; otherwise no certificate is added from it.
                    if (target.NamespaceURI == "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd")
                    {
                        attribute = XmlUtilities.GetGenericAttribute(target, "EncodingType", false);
                        if (attribute != null)
                        {
                            if (attribute.Value == "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-soap-message-security-1.0#Base64Binary")
                            {
                                Certificates.Add(XmlSigner.ParseCertificate(target));
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (XmlNode node in nodes)
                {
                    // A certificate that fails to parse is skipped silently, so one bad entry does
                    // not stop the others.
                    try
                    {
                        Certificates.Add(XmlSigner.ParseCertificate(node));
                    }
                    catch { }
                }
            }

            X509Certificate targetCert = null;

            // First choice: the certificate whose DER encoding, hashed with the XAdES digest
            // algorithm, equals the SigningCertificate digest. The first match wins.
            if (_xadesCertDigest != null)
            {
                foreach (var cert in Certificates)
                {
                    var certDigest = new Digest(_xadesCertDigest.digestAlg);
                    certDigest.updateBlock(cert.GetEncoded());
                    if (!certDigest.compare(_xadesCertDigest))
                    {
                        continue;
                    }

                    targetCert = cert;
                    break;
                }
            }

            if (targetCert == null)
            {
                // Without a digest match, a single candidate is taken as the signer; with several,
                // the first RSA certificate whose modulus and exponent both equal the KeyValue
                // ones is chosen.
                if (Certificates.Count == 1)
                {
                    targetCert = Certificates[0];
                }
                else if (Certificates.Count > 1)
                {


                    try
                    {
                        foreach (var cert in Certificates)
                        {
                            var pk = cert.GetPublicKey();

                            // Non-RSA certificates cannot be matched against RSAKeyValue and are
                            // skipped.
                            if (!(pk is RsaKeyParameters))
                            {
                                continue;
                            }

                            var key = (RsaKeyParameters)pk;

                            if (key.Modulus.CompareTo(_xmlSigner.RsaModulus) != 0 || key.Exponent.CompareTo(_xmlSigner.RsaExponent) != 0)
                            {
                                continue;
                            }
                            targetCert = cert;
                            break;
                        }
                    }
                    catch { }

                }


            }

            // When no certificate was chosen, _xmlSigner keeps only what KeyValue supplied, and
            // the checks below decide the result.
            if (targetCert != null)
            {
                _xmlSigner.SetCertificate(targetCert);
            }

            if (!_xmlSigner.HasPublicKey()) return false;

            if (!_xmlSigner.HasIntegrity()) return false;

            return true;
        }

        /// <summary>
        /// Reads the XAdES data of the current signature: the signed SignedProperties (signing time
        /// and signing-certificate digest) and, from UnsignedProperties, the signature timestamp
        /// and embedded certificates.
        /// </summary>
        private void GetXadesInfo()
        {

            try
            {
                string extensionPrefix = "";
                // Only the first extension namespace is used; an empty name yields no prefix.
                if (_nameSpaceUtil.extensionNS.Count > 0)
                {
                    extensionPrefix = _nameSpaceUtil.extensionNS[0].name + ":";
                    if (extensionPrefix == ":") { extensionPrefix = ""; }
                }

                var nodes = _signatureNode.SelectNodes("./" + _prefix + "Object/" + extensionPrefix + "QualifyingProperties/" + extensionPrefix + "SignedProperties", _xmlDsigContext);

                _xadEsSignedProperties = null;

                if (nodes != null && nodes.Count > 0)
                {
                    var isFind = false;
                    foreach (XmlNode signedPropsNode in nodes)
                    {
                        // A SignedProperties element counts only if it is the start node of one of
                        // the SignedInfo references. If none is referenced, the method returns at
                        // the next check and no XAdES data is read.
                        if (_references.All((XmlReference reference) =>
                        {
                            return (!(signedPropsNode == reference.startPointer));
                        }))
                        { continue; }

                        _xadEsSignedProperties = signedPropsNode;
                        // Marks the signature as XAdES only when a referenced SignedProperties
                        // exists.
                        _signatureType = SignatureType.XadEs;
                        isFind = true;
                        break;
                    }
                }

                if (_xadEsSignedProperties == null) return;
                nodes = _xadEsSignedProperties.SelectNodes("./" + extensionPrefix + "SignedSignatureProperties", _xmlDsigContext);
                if (nodes != null && nodes.Count > 0)
                {
                    var signedSigProperties = nodes[0];
                    nodes = signedSigProperties.SelectNodes("./" + extensionPrefix + "SigningTime", _xmlDsigContext);
                    if (nodes != null && nodes.Count > 0)
                    {
                        var simgningTimeNode = nodes[0];
                        try
                        {
                            // Whitespace and line breaks are trimmed before parsing; RoundtripKind
                            // keeps the offset or UTC marker of the xsd:dateTime. A parse error
                            // leaves the signing time null.
                            var xsdDate = simgningTimeNode.InnerText.Trim(new char[] { ' ', '\t', '\n', '\r' });
                            _signinTimeDateTime = XmlConvert.ToDateTime(xsdDate, XmlDateTimeSerializationMode.RoundtripKind);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    // Only the first Cert under SigningCertificate is read.
                    nodes = signedSigProperties.SelectNodes("./" + extensionPrefix + "SigningCertificate/" + extensionPrefix + "Cert", _xmlDsigContext);
                    if (nodes != null && nodes.Count > 0)
                    {
                        var certNode = nodes[0];
                        nodes = certNode.SelectNodes("./" + extensionPrefix + "CertDigest", _xmlDsigContext);
                        if (nodes != null && nodes.Count > 0)
                        {
                            var x509DigestNode = nodes[0];
                            string digestAlgorithm = null;
                            string digestValueString = null;
                            // DigestMethod and DigestValue inside CertDigest use the ds prefix,
                            // not the extension prefix.
                            nodes = x509DigestNode.SelectNodes("./" + _prefix + "DigestMethod/@Algorithm", _xmlDsigContext);
                            if (nodes != null && nodes.Count > 0)
                            {
                                digestAlgorithm = nodes[0].Value;
                            }
                            nodes = x509DigestNode.SelectNodes("./" + _prefix + "DigestValue", _xmlDsigContext);
                            if (nodes != null && nodes.Count > 0)
                            {
                                digestValueString = nodes[0].InnerText;
                            }

                            // A digest is built only when a value was found; if building fails,
                            // _xadesCertDigest stays null and GetPublicKey falls back to its other
                            // selection rules.
                            if (digestValueString != null)
                            {
                                try
                                {
                                    _xadesCertDigest = XmlDigest.createDigest(digestAlgorithm, digestValueString);
                                }
                                catch { }
                            }
                        }
                    }
                }

                nodes = _signatureNode.SelectNodes("./" + _prefix + "Object/" + extensionPrefix + "QualifyingProperties/" + extensionPrefix + "UnsignedProperties", _xmlDsigContext);
                _xadEsUnsignedProperties = null;

                XmlNode unsignedSigTimeStampNode = null;
                string ctsAlgorithm = null;
                byte[] encapsulatedTimeStamp = null;

                // Without UnsignedProperties there is no timestamp and no embedded certificate to
                // read.
                if (nodes == null || !(nodes.Count > 0)) return;
                _xadEsUnsignedProperties = nodes[0];
                var unsignedSigProperties = _xadEsUnsignedProperties;
                nodes = unsignedSigProperties.SelectNodes("./" + extensionPrefix + "UnsignedSignatureProperties/" + extensionPrefix + "SignatureTimeStamp", _xmlDsigContext);
                if (nodes != null && nodes.Count > 0)
                {
                    unsignedSigTimeStampNode = nodes[0];

                    try
                    {
                        // The timestamp's canonicalization method is optional; when it is absent,
                        // inclusive C14N 20010315 is used below.
                        nodes = unsignedSigTimeStampNode.SelectNodes("./" + _prefix + "CanonicalizationMethod/@Algorithm", _xmlDsigContext);
                        if (nodes != null && nodes.Count > 0)
                        {
                            ctsAlgorithm = nodes[0].Value;
                        }
                    }
                    catch
                    {
                    }
                    nodes = unsignedSigTimeStampNode.SelectNodes("./" + extensionPrefix + "EncapsulatedTimeStamp", _xmlDsigContext);
                    if (nodes != null && nodes.Count > 0)
                    {
                        // Decoding sits outside the inner try, so malformed Base64 here reaches
                        // the outer handler, which rethrows it out of Verify.
                        encapsulatedTimeStamp = Convert.FromBase64String(nodes[0].InnerText);
                        try
                        {

                            var cms = new CmsSignedData(encapsulatedTimeStamp);
                            var tspCanonAlgorithm = ctsAlgorithm == null ? new Canonicalization(Canonicalization.canonType.XML_C14N_20010315) : new Canonicalization(ctsAlgorithm);

                            // The timestamp is checked against the canonicalized SignatureValue
                            // element of this signature, which is the data the signature timestamp
                            // covers.
                            var tstCanonData = tspCanonAlgorithm.DoCanonicalization(_signatureValueNode.SelectNodes(XmlUtilities.CompletePath(".")));

                            Cms timestampSigner = new Cms(cms, this, new TimeStampedDataReference(tstCanonData));

                            if (cms.SignedContent != null)
                            {

                                try
                                {
                                    // The encapsulated content is parsed as a TstInfo; failure is
                                    // ignored and leaves _tstInfo unchanged.
                                    var tstData = (byte[])cms.SignedContent.GetContent();
                                    var tst = TstInfo.GetInstance(Asn1Object.FromByteArray(tstData));

                                    _tstInfo = tst;
                                }
                                catch (Exception)
                                {
                                }
                            }
                            // The timestamp is attached only when CMS parsing and the Cms
                            // construction succeed; otherwise ts stays unset and BuildResults
                            // reports no timestamp.
                            _xadesSigner.ts = timestampSigner;
                        }
                        catch
                        {
                        }
                    }
                }
                try
                {
                    // Embedded certificates join the candidate list that GetPublicKey searches.
                    // The handler wraps the whole loop, so one bad certificate stops the rest
                    // while those already added remain.
                    nodes = _xadEsUnsignedProperties.SelectNodes("./" + extensionPrefix + "UnsignedSignatureProperties/" + extensionPrefix + "CertificateValues/" + extensionPrefix + "EncapsulatedX509Certificate", _xmlDsigContext);
                    if (nodes == null || !(nodes.Count > 0)) return;
                    var cf = new X509CertificateParser();
                    foreach (XmlNode certNode in nodes)
                    {
                        Certificates.Add(cf.ReadCertificate(Convert.FromBase64String(certNode.InnerText)));
                    }
                }
                catch { }
            }
            catch (Exception)
            {
                // The outer handler rethrows unchanged, so anything not caught by the inner
                // handlers reaches Verify.
                throw;
            }
        }

        /// <summary>
        /// Looks for an OASIS TstInfo inside a ds:Object of the current signature; when its
        /// CreationTime parses, that time becomes the signing time and the signature is marked as
        /// an OASIS timestamp type.
        /// </summary>
        private void GetTSInfo()
        {
            try
            {
                string extensionPrefix = "";
                if (_nameSpaceUtil.extensionNS.Count > 0 && _nameSpaceUtil.extensionNS[0].name + ":" == ":")
                {
                    extensionPrefix = "";
                }

                string oasisPrefix = "";
                // As with the extension prefix, only the first OASIS namespace entry is used and
                // an empty name means no prefix.
                if (_nameSpaceUtil.oasisNS.Count > 0)
                {
                    oasisPrefix = _nameSpaceUtil.oasisNS[0].name + ":";
                    if (oasisPrefix == ":") { oasisPrefix = ""; }
                }

                var tstInfo = _signatureNode.SelectSingleNode("./" + _prefix + "Object/" + oasisPrefix + "TstInfo", _xmlDsigContext);
                if (tstInfo != null)
                {
                    // The enclosing Object node is passed to XmlUtilities.GetReferenceForNode
                    // together with _otherReferences.
                    XmlUtilities.GetReferenceForNode(tstInfo.ParentNode, _otherReferences, true);
                    var createTimeNode = tstInfo.SelectSingleNode("./" + oasisPrefix + "CreationTime", _xmlDsigContext);
                    if (createTimeNode != null)
                    {
                        var xsdDate = createTimeNode.InnerText.Trim(new char[] { ' ', '\t', '\n', '\r' });

                        DateTime? date = null;
                        try
                        {
                            date = XmlConvert.ToDateTime(xsdDate, XmlDateTimeSerializationMode.RoundtripKind);
                        }
                        catch
                        {
                        }

                        // Nothing changes unless the date parsed, so a malformed CreationTime
                        // leaves the signing time and type as they were.
                        if (date.HasValue)
                        {
                            _signinTimeDateTime = date.Value;
                            _isTs = true;
                            _signatureType = SignatureType.Oasis;
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Checks an ECDSA signature with the .NET SignedXml implementation using the chosen
        /// certificate's EC public key, then records a SignedInfo digest so the match state has the
        /// same shape as in the RSA path.
        /// </summary>
        private void CheckSignedInfoIntegrityForECDSA(XmlDocument xml)
        {
            // Registers the SHA-384 ECDSA signature description under its XML-DSig URI so
            // SignedXml can resolve that SignatureMethod.
            CryptoConfig.AddAlgorithm(typeof(Ecdsa384SignatureDescription), "http://www.w3.org/2001/04/xmldsig-more#ecdsa-sha384");

            SignedXml signedXml = new SignedXml(xml); //XmlDocument containing the 'Signature'
            signedXml.LoadXml((XmlElement)_signatureNode); //'Signature' element being processed
            // Check signature against the selected signer certificate

            bool isSignValid;
            // The BouncyCastle certificate is converted through its DER encoding to
            // X509Certificate2, which the .NET key extraction needs.
            var signerCert = new System.Security.Cryptography.X509Certificates.X509Certificate2(_xadesSigner.Cert.GetEncoded());
            using (var signerKey = System.Security.Cryptography.X509Certificates.ECDsaCertificateExtensions.GetECDsaPublicKey(signerCert))
            {
                // GetECDsaPublicKey returns null for a certificate without an EC key; in that case
                // the signature counts as invalid instead of throwing.
                isSignValid = signerKey != null && signedXml.CheckSignature(signerKey);
            }
            try
            {
                XmlNode canonNode = null;
                var nodes = _signedInfoNode.SelectNodes("./" + _prefix + "CanonicalizationMethod", _xmlDsigContext);
                if (nodes != null && nodes.Count > 0)
                {
                    canonNode = nodes[0];
                }

                if (canonNode != null)
                {
                    _canonicalization = new Canonicalization(canonNode);
                }


                XmlNode signatureMethodElement = null;

                nodes = _signedInfoNode.SelectNodes("./" + _prefix + "SignatureMethod", _xmlDsigContext);

                if (nodes != null && nodes.Count > 0)
                {
                    signatureMethodElement = nodes[0];
                }

                if (signatureMethodElement != null)
                {
                    _signatureMethod = new SignatureMethod(signatureMethodElement);
                }

                // Missing canonicalization or signature method throws here, and the catch below
                // records it as an integrity failure.
                if (_canonicalization == null) throw new Exception("_canonicalization is null");
                if (_signedInfoNode == null) throw new Exception("_signedInfoNode is null");
                if (_signatureMethod == null) throw new Exception("_signatureMethod is null");
                if (_signatureMethod.digest == null) throw new Exception("_signatureMethod.digest is null");

                Digest cmsCompare = _canonicalization.DoCanonicalizationDigest(_signedInfoNode, new DigestAlgorithm(_signatureMethod.digest));
                DigestInfo e = cmsCompare.getDigestInfo();

                // Both digests come from the same computation, so the result rests entirely on
                // isSignValid from SignedXml.
                _xadesSigner.SetMatch(isSignValid, cmsCompare, Digest.FromPrecalculatedData(e.AlgorithmID.ObjectID, e.GetDigest()));
                _xadesSigner.getXmlMatch().signatureCoincidence = isSignValid ? XadesMatch.state.Ok : XadesMatch.state.Error;
            }
            catch
            {
                _otherIntegrityFailures = true;
                _xadesSigner.getXmlMatch().signatureCoincidence = XadesMatch.state.Error;
            }
        }

        /// <summary>
        /// Checks an RSA signature by hand: recovers the DigestInfo from SignatureValue with the
        /// public key and compares its hash with a fresh digest of the canonicalized SignedInfo.
        /// </summary>
        private void CheckSignedInfoIntegrity()
        {
            try
            {
                XmlNode canonNode = null;
                var nodes = _signedInfoNode.SelectNodes("./" + _prefix + "CanonicalizationMethod", _xmlDsigContext);
                if (nodes != null && nodes.Count > 0)
                {
                    canonNode = nodes[0];
                }

                if (canonNode != null)
                {
                    _canonicalization = new Canonicalization(canonNode);
                }


                XmlNode signatureMethodElement = null;

                nodes = _signedInfoNode.SelectNodes("./" + _prefix + "SignatureMethod", _xmlDsigContext);
                if (nodes != null && nodes.Count > 0)
                {
                    signatureMethodElement = nodes[0];
                }

                if (signatureMethodElement != null)
                {
                    _signatureMethod = new SignatureMethod(signatureMethodElement);
                }

                // SignatureValue is Base64; invalid text throws, and the outer catch records it as
                // an error.
                byte[] xmlSign = Convert.FromBase64String(_signatureValueNode.InnerText);
                var rsaParams = _xmlSigner.GetRsaKey();

                // Initialising the cipher with false and the public key applies the RSA public
                // operation and strips PKCS#1 padding, leaving the DER DigestInfo the signer
                // embedded.
                IBufferedCipher signCipher = CipherUtilities.GetCipher("RSA//PKCS1Padding");
                signCipher.Init(false, rsaParams);

                Asn1InputStream encoded = new Asn1InputStream(signCipher.DoFinal(xmlSign));

                DigestInfo digestInfo = null;

                try
                {
                    // Unparsable output leaves digestInfo null, which leaves the state Unset and
                    // is turned into an error at the end.
                    digestInfo = DigestInfo.GetInstance(encoded.ReadObject());	//Decrypted Digest Against Xml with public key
                }
                catch { }

                if (digestInfo != null)
                {
                    if (_signatureMethod != null)
                    {
                        // The recovered digest is compared only when its algorithm OID equals the
                        // digest of SignatureMethod. For example, an rsa-sha256 method whose
                        // recovered DigestInfo carries the SHA-1 OID is never compared and ends as
                        // Error.
                        if (digestInfo.AlgorithmID.ObjectID.Id == _signatureMethod.digest.Id)
                        {
                            Digest cmsCompare = _canonicalization.DoCanonicalizationDigest(_signedInfoNode, new DigestAlgorithm(_signatureMethod.digest));

                            var compSign = XmlUtilities.CompareArray(cmsCompare.getHash(), digestInfo.GetDigest());
                            _xadesSigner.SetMatch(compSign, cmsCompare, Digest.FromPrecalculatedData(digestInfo.AlgorithmID.ObjectID, digestInfo.GetDigest()));
                            _xadesSigner.getXmlMatch().signatureCoincidence = compSign ? XadesMatch.state.Ok : XadesMatch.state.Error;
                        }
                    }
                }
            }
            catch
            {
                _otherIntegrityFailures = true;
                _xadesSigner.getXmlMatch().signatureCoincidence = XadesMatch.state.Error;
            }
            // Any path that reached no decision (no DigestInfo, no SignatureMethod, mismatched
            // OID) is treated as a failed signature.
            if (_xadesSigner.getXmlMatch().signatureCoincidence == XadesMatch.state.Unset)
            {
                _otherIntegrityFailures = true;
                _xadesSigner.getXmlMatch().signatureCoincidence = XadesMatch.state.Error;
            }
        }

        /// <summary>
        /// Turns the per-reference statuses into the match flags BuildResults reports:
        /// matchAttributes from the other references and the integrity outcome, and matchData and
        /// its digests from the first internal signed reference.
        /// </summary>
        private void UpdateInformation()
        {
            var m = _xadesSigner.getXmlMatch();
            // Callback for an external file digest result: it records the match on the signer and,
            // when it succeeds, counts one more external object found on the XadesSigner passed as
            // the reference argument.
            var calculateExternal = new Delegates.Proc<FileDigestReference, BaseDigest, object, bool, BaseDigest>((fdr, ncms, reference, isOk, cmsCompare) =>
            {
                var signature = (XadesSigner)reference;
                try
                {
                    _xadesSigner.SetMatch(isOk, (Digest)ncms, (Digest)cmsCompare);

                    if (isOk)
                    {
                        var xmlMatch = signature.getXmlMatch();
                        xmlMatch.externalFoundObjects = xmlMatch.externalFoundObjects + 1;
                        XadesMatch.AddState(ref signature.getXmlMatch().externalObjects, isOk);
                    }
                }
                catch { }
            });
            var isValid = true;
            // otherObjects starts Unset and is then combined with one state per other reference.
            m.otherObjects = XadesMatch.state.Unset;
            foreach (var reference in _otherReferences)
            {
                // Any status except FAILURE counts as valid here. For example, statuses MATCH and
                // FAILURE give isValid false, so BuildResults reports a faulty signature
                // structure.
                isValid &= (reference.status != XmlReference.StatusCoincidence.FAILURE);
                XadesMatch.AddState(ref m.otherObjects, (reference.status != XmlReference.StatusCoincidence.FAILURE));
            }

            // Internal references affect isValid only when external references exist; otherwise
            // they are judged only through matchData below.
            if (_outReferences.Count > 0)
            {
                foreach (var reference in _internalSigned)
                {
                    isValid &= (reference.status != XmlReference.StatusCoincidence.FAILURE);
                    XadesMatch.AddState(ref m.internalObjects, (reference.status != XmlReference.StatusCoincidence.FAILURE));
                }
            }


            _xadesSigner.getMatch().matchAttributes = isValid && !_otherIntegrityFailures;

            // Only the first internal reference decides matchData, and here only an exact MATCH
            // counts. On a mismatch the reference's own comparison digest is kept so both hashes
            // can be shown.
            if (_internalSigned.Count >= 1)
            {
                m.hasOutReferences = false;
                _xadesSigner.getMatch().matchData = (_internalSigned[0].status == XmlReference.StatusCoincidence.MATCH);
                _xadesSigner.getMatch().dataDigest = (_internalSigned[0].digest);
                if (!_xadesSigner.getMatch().matchData)
                {
                    _xadesSigner.getMatch().dataDigestCMP = (_internalSigned[0].digestCMP);
                }
                else
                {
                    _xadesSigner.getMatch().dataDigestCMP = (_xadesSigner.getMatch().dataDigest);
                }

                foreach (var reference in _internalSigned)
                {
                    XadesMatch.AddState(ref m.internalObjects, (reference.status == XmlReference.StatusCoincidence.MATCH));
                }
            }
        }

        private void BuildResults()
        {
            // The signer certificate's simple subject name is always the first entry for a
            // signature that reached this point.
            _verificationResults.Add(new VerificationResult() { Status = VerificationStatus.Info, Label = "İmza Sertifikası", Message = CryptoUtils.getSimpleName(_xadesSigner.getSignerSubjectDN()) });

            var from = _xadesSigner.Cert.NotBefore;
            var to = _xadesSigner.Cert.NotAfter;
            var date = from + " - " + to;
            // The validity entry appears only with a known signing time. It is Ok only when the
            // time lies strictly between NotBefore and NotAfter, compared by raw Ticks, so a time
            // equal to either bound gives Nok.
            if (_signinTimeDateTime != null)
            {
                _verificationResults.Add(new VerificationResult
                {
                    Status =
                        _signinTimeDateTime.Value.Ticks > from.Ticks && _signinTimeDateTime.Value.Ticks < to.Ticks
                            ? VerificationStatus.Ok
                            : VerificationStatus.Nok,
                    Label = "Sertifika Geçerlilik Tarihi",
                    Message = date
                });
            }

            // Key usage bit 0 is digitalSignature. A certificate without the extension yields null
            // and produces no message.
            bool[] ku = _xmlSigner.Cert.GetKeyUsage();

            if (ku != null && !ku[0])
            {
                _verificationResults.Add(new VerificationResult() { Status = VerificationStatus.Nok, Label = "İmza Sertifikası", Message = "İmza içeriğinde kullanılan sertifika dijital imza amacı taşımamaktadır" });
            }
            // The structure entry is Nok when the match reports any error or when matchAttributes
            // was cleared by a failing reference or integrity failure.
            if ((_xadesSigner.getMatch().error != SignMatch.Error.NONE) || !(_xadesSigner.getMatch().matchAttributes))
            {
                _verificationResults.Add(new VerificationResult() { Status = VerificationStatus.Nok, Label = "İmza Yapısı", Message = "Hatalı imza yapısı" });
            }
            else
            {
                _verificationResults.Add(new VerificationResult() { Status = VerificationStatus.Ok, Label = "İmza Yapısı", Message = "Geçerli imza yapısı" });
            }

            // The consistency entry follows matchData, which reflects the first internal signed
            // reference.
            if (!_xadesSigner.getMatch().matchData)
            {
                _verificationResults.Add(new VerificationResult() { Status = VerificationStatus.Nok, Label = "İmza Tutarlılığı", Message = "İmzalama zamanından sonra imzalanan içerik değişmiştir" });
            }
            else
            {
                _verificationResults.Add(new VerificationResult() { Status = VerificationStatus.Ok, Label = "İmza Tutarlılığı", Message = "İmzalama zamanından sonra imzalanan içerik değişmemiştir" });
            }

            // Hex digests of the signed data and the external data, both reported as Info entries.
            _hashOfSign = Utils.ToHex(_xadesSigner.getDataDigest().getHash());
            _hashOfFile = Utils.ToHex(_xadesSigner.getExternalDigest().getHash());

            _verificationResults.Add(new VerificationResult() { Status = VerificationStatus.Info, Message = string.Format("Hash of file {0}", _hashOfFile) });
            _verificationResults.Add(new VerificationResult() { Status = VerificationStatus.Info, Message = string.Format("Hash of Signature {0}", _hashOfSign) });

            if (_signinTimeDateTime != null)
            {
                _verificationResults.Add(new VerificationResult() { Status = VerificationStatus.Info, Label = "İmza Saati", Message = (_signinTimeDateTime.Value).ToString() });
            }

            if (_xadesSigner.ts != null)
            {
                // The timestamp generation time is converted to local time for display.
                var date1 = _xadesSigner.ts.tinfo.GenTime.ToDateTime();
                DateTime? tsaDate = date1.ToLocalTime();
                _verificationResults.Add(new VerificationResult() { Status = VerificationStatus.Info, Label = "Zaman Damgası", Message = string.Format("İmza zaman damgası içermektedir: {0}", tsaDate) });

                // Only the first timestamp signer's name is reported; the break ends the loop
                // after one entry.
                foreach (var cmsSigner in _xadesSigner.ts.signers)
                {
                    _verificationResults.Add(new VerificationResult() { Status = VerificationStatus.Info, Label = "Zaman Damgası Sertifikası", Message = CryptoUtils.getSimpleName(cmsSigner.match.signerCert.SubjectDN.ToString()) });
                    break;
                }

                // globalMatch of the timestamp decides between the matching and not-matching
                // entries.
                if (!_xadesSigner.ts.globalMatch)
                {
                    _verificationResults.Add(new VerificationResult() { Status = VerificationStatus.Nok, Label = "Zaman Damgası Geçerliliği", Message = "Zaman damgası imzala ile eşleşmemektedir" });
                }
                else
                {
                    _verificationResults.Add(new VerificationResult() { Status = VerificationStatus.Ok, Label = "Zaman Damgası Geçerliliği", Message = "Zaman damgası imzala ile eşleşmektedir" });
                }
            }
            else
            {
                _verificationResults.Add(new VerificationResult() { Status = VerificationStatus.Info, Label = "Zaman Damgası", Message = "İmza zaman damgası içermemektedir" });
            }
        }

        /// <summary>
        /// The finalizer has nothing unmanaged to release; Dispose(false) does no work.
        /// </summary>
        ~SignatureVerifier()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization after an explicit Dispose avoids a redundant finalizer run.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only an explicit Dispose drops the document reference.
            if (disposing)
            {
                _document = null;
            }
        }
    }
}
