/*
 * Turns an XML-DSig SignatureMethod Algorithm URI into the matching signature OID and its digest
 * OID. The URI can be given directly or read from the Algorithm attribute of the element. A URI
 * outside the five-entry table leaves both fields null.
 */
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Oiw;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Security;
using System;
using System.Collections.Generic;
using System.Xml;

namespace SignatureVerifier
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class SignatureMethod
    {
        public enum canonDevelop
        {
            CHANGED = 0,
            OK = 1
        }

        /// <summary>
        /// The five supported URIs cover RSA with SHA-1, SHA-256, SHA-384 and SHA-512, plus ECDSA
        /// with SHA-384.
        /// </summary>
        private Dictionary<String, DerObjectIdentifier> SigAsoc = new Dictionary<string, DerObjectIdentifier>
                                                       {
                                                           { "http://www.w3.org/2000/09/xmldsig#rsa-sha1",OiwObjectIdentifiers.Sha1WithRsa },
                              {"http://www.w3.org/2001/04/xmldsig-more#rsa-sha256",PkcsObjectIdentifiers.Sha256WithRsaEncryption},
                              {"http://www.w3.org/2001/04/xmldsig-more#rsa-sha384",PkcsObjectIdentifiers.Sha384WithRsaEncryption },
                              {"http://www.w3.org/2001/04/xmldsig-more#rsa-sha512",PkcsObjectIdentifiers.Sha512WithRsaEncryption},
                              {"http://www.w3.org/2001/04/xmldsig-more#ecdsa-sha384",X9ObjectIdentifiers.ECDsaWithSha384}
                                                       };

        public DerObjectIdentifier algorithm;
        public DerObjectIdentifier digest;


        public SignatureMethod(String algMethod)
        {
            if (SigAsoc.ContainsKey(algMethod))
            {
                algorithm = SigAsoc[algMethod];
                // The digest OID is derived from the signature OID through its digest name; the
                // rsa-sha256 URI gives the SHA-256 with RSA OID, and its digest name is then
                // resolved back to an OID by DigestUtilities.
                String algDigest = new CmsSignedHelper().GetDigestAlgName(algorithm.Id);
                digest = DigestUtilities.GetObjectIdentifier(algDigest);
            }
        }

        public SignatureMethod(XmlNode algMethod)
            : this(getAlgorithm(algMethod))
        {
        }

        private static string getAlgorithm(XmlNode canonMethod)
        {
            foreach (XmlNode node in canonMethod.Attributes)
            {
                // Takes the first attribute named Algorithm that is either unprefixed or has the
                // element's own prefix.
                if (node.LocalName == "Algorithm" && (node.Prefix == canonMethod.Prefix || node.Prefix == "") &&
                       node.NodeType == XmlNodeType.Attribute)
                {
                    String res = node.InnerText;
                    return res;
                }
            }
            return "";
        }
        
        /// <summary>
        /// Returns the signature OID, such as SHA-256 with RSA, not the digest OID held in digest.
        /// </summary>
        public DerObjectIdentifier getHashAlgorithm()
        {
            return algorithm;
        }

    }
}
