/*
 * Maps XML signature digest method URIs to BouncyCastle algorithm identifiers and builds digests
 * from them. The static table is filled once before first use, and both the constructor and the
 * factories look the URI up there. An unknown URI makes createDigest return null and leaves an
 * XmlDigest without algorithm or value; its compare then returns false and doDigest returns null.
 * Values arrive as Base64 text and are decoded with Convert.FromBase64String, which throws
 * FormatException on malformed input.
 */
using System;
using System.Collections.Generic;
using Org.BouncyCastle.Asn1.Oiw;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Asn1.TeleTrust;

namespace SignatureVerifier
{
    internal class XmlDigest
    {
        /// <summary>
        /// Keys are exact URIs, so a URI differing in any character counts as unknown.
        /// </summary>
        private static Dictionary<string, DerObjectIdentifier> SigAsoc;
        private byte[] digest;
        public DerObjectIdentifier algorithm;

        static XmlDigest()
        {
            Dictionary<string, DerObjectIdentifier> dictionary = new Dictionary<string, DerObjectIdentifier> 
            {
                { "http://www.w3.org/2000/09/xmldsig#sha1", OiwObjectIdentifiers.IdSha1 },
                {"http://www.w3.org/2001/04/xmlenc#sha256", NistObjectIdentifiers.IdSha256},
                {"http://www.w3.org/2001/04/xmlenc#sha512", NistObjectIdentifiers.IdSha512},
                {"http://www.w3.org/2001/04/xmlenc#ripemd160",TeleTrusTObjectIdentifiers.RipeMD160},
                {"http://www.w3.org/2001/04/xmldsig-more#md5", PkcsObjectIdentifiers.MD5},
                {"http://www.w3.org/2001/04/xmldsig-more#sha224",NistObjectIdentifiers.IdSha224},
                {"http://www.w3.org/2001/04/xmldsig-more#sha384",NistObjectIdentifiers.IdSha384},
            };
            SigAsoc = dictionary;
        }

        public XmlDigest(string algMethod, string value)
        {
            if (SigAsoc.ContainsKey(algMethod))
            {
                this.algorithm = SigAsoc[algMethod];
                this.digest = Convert.FromBase64String(value);
            }
        }

        public bool compare(byte[] data)
        {
            if (data == null)
            {
                return false;
            }
            if (this.digest == null)
            {
                return false;
            }
            return XmlUtilities.CompareArray(data, this.digest);
        }

        /// <summary>
        /// With a null value the result is an empty Digest for the algorithm, ready to be fed.
        /// Otherwise it wraps the decoded expected hash.
        /// </summary>
        public static Digest createDigest(string algMethod, string value)
        {
            if (!XmlDigest.SigAsoc.ContainsKey(algMethod))
            {
                return null;
            }
            DerObjectIdentifier oid = XmlDigest.SigAsoc[algMethod];
            if (value == null)
            {
                return new Digest(oid);
            }
            return Digest.FromPrecalculatedData(oid, Convert.FromBase64String(value));
        }

        public static Digest createDigest(string algMethod)
        {
            return XmlDigest.createDigest(algMethod, null);
        }

        /// <summary>
        /// Hashes the whole array in one pass, and data must not be null. The output length follows
        /// the algorithm, for example 32 bytes for SHA-256.
        /// </summary>
        public byte[] doDigest(byte[] data)
        {
            if (this.algorithm == null)
            {
                return null;
            }
            IDigest dig = DigestUtilities.GetDigest(this.algorithm);
            dig.BlockUpdate(data, 0, data.Length);
            byte[] iout = new byte[dig.GetDigestSize()];
            dig.DoFinal(iout, 0);
            return iout;
        }

    }

}
