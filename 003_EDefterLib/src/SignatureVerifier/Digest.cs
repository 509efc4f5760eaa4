/*
 * Wraps either a running hash or an already-known hash value under a DigestAlgorithm, so that two
 * digests can be compared. A Digest can be built from an algorithm and then fed with updateBlock
 * until getHash finalizes it. It can also be built from raw bytes with FromData, or from a
 * precomputed value with FromDigestInfo or FromPrecalculatedData. Its hash is always extractable,
 * so compare hands the work to the other digest only when that one is not.
 */
using System;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Asn1.X509;

namespace SignatureVerifier
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class Digest : BaseDigest
    {
        public override DigestAlgorithm digestAlg
        {
            get
            {
                return algorithm;
            }
        }
        
        public override bool isExtractable
        {
            get
            {
                return true;
            }
        }

        public Digest(DerObjectIdentifier idAlgorithm)
        {
            algorithm = new DigestAlgorithm(idAlgorithm);
        }

        public Digest(DigestAlgorithm algorithm)
        {
            // A new DigestAlgorithm instance is built instead of keeping the caller's, so
            // reassigning id on the caller's object does not affect this digest.
            this.algorithm = new DigestAlgorithm(algorithm.id, algorithm.parameters);
        }

        private Digest(DerObjectIdentifier idAlgorithm, Byte[] result)
        {
            this.algorithm = new DigestAlgorithm(idAlgorithm);
            this.result = result;
        }

        private Digest(DigestAlgorithm algorithm, Byte[] result)
        {
            this.algorithm = new DigestAlgorithm(algorithm.id, algorithm.parameters);
            this.result = result;
        }

        public override bool compare(BaseDigest digest)
        {
            // A digest that is not extractable, such as an EncryptedDigest holding a DSA
            // signature, can only check itself against a known hash, so the comparison is
            // delegated to it.
            if (!digest.isExtractable)
            {
                return digest.compare(this);
            }
            else
            {
                // Algorithms are matched by dotted OID text, so a SHA-256 digest compared with a
                // SHA-1 digest is false before any hash is read.
                if (algorithm.id.Id != digest.digestAlg.id.Id)
                    return false;

                Byte[] a, b;
                a = getHash();
                if (a == null) return false;
                
                b = digest.getHash();
                if (b == null) return false;

                return XmlUtilities.CompareArray(a, b);
            }
        }

        public static Digest CreateDigest(String algorithm)
        {
            DerObjectIdentifier idAlg = DigestUtilities.GetObjectIdentifier(algorithm);
            if (idAlg == null)
            {
                return null;
            }
            return new Digest(idAlg);
        }

        public static Digest FromData(DigestAlgorithm digestAlgorithm, byte[] data)
        {
            Digest o = new Digest(digestAlgorithm);
            o.updateBlock(data);
            return o;
        }

        public static Digest FromDigestInfo(byte[] resultData)
        {
            // resultData must be a DER-encoded DigestInfo; the algorithm OID and the hash bytes
            // are taken from it, and any algorithm parameters are dropped.
            DigestInfo info = DigestInfo.GetInstance(Asn1Object.FromByteArray(resultData));
            return new Digest(info.AlgorithmID.ObjectID, info.GetDigest());
        }

        public static Digest FromPrecalculatedData(DerObjectIdentifier idAlgorithm, byte[] result)
        {
            return new Digest(idAlgorithm, result);
        }

        public static Digest FromPrecalculatedData(DigestAlgorithm idAlgorithm, byte[] result)
        {
            return new Digest(idAlgorithm, result);
        }

        public override byte[] getHash()
        {
            // The first call finalizes the running hash into result, and later calls return that
            // cached array; when there is neither a result nor a running tool, null is returned.
            if (result == null && digestTool!=null)
            {
                this.result = new byte[digestTool.GetDigestSize()];
                digestTool.DoFinal(result, 0);
            }
            return this.result;
        }

        public override void updateBlock(byte[] data, int pos, int len)
        {
            this.prepareDigestTool();
            // prepareDigestTool runs before the length check, so even a zero-length update reaches
            // it.
            if (len > 0) digestTool.BlockUpdate(data, pos, len);
        }
    }
}
