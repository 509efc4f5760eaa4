/*
 * Subclasses supply the algorithm, the final hash and the comparison, while this base feeds blocks
 * into a Bouncy Castle IDigest for algorithm.id. The IDigest is created lazily on the first
 * update. resetCalculation drops both the IDigest and any stored result, so the next update starts
 * a fresh calculation. getDigestInfo packs the algorithm id and getHash into a DigestInfo.
 */
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;

namespace SignatureVerifier
{
    /// <summary>
    /// A digest of some algorithm: either computed here from the blocks fed in, or taken as it is
    /// from a signature or a reference.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public abstract class BaseDigest
    {
        protected DigestAlgorithm algorithm;
        protected byte[] result;
        protected IDigest digestTool;

        public abstract DigestAlgorithm digestAlg { get; }
        public abstract bool isExtractable { get; }
        public abstract bool compare(BaseDigest digest);
        public abstract byte[] getHash();

        public void updateBlock(byte[] data)
        {
            // A null data array throws here when data.Length is read.
            updateBlock(data, 0, data.Length);
        }

        public virtual void updateBlock(byte[] data, int pos, int len)
        {
            // The IDigest is created before the length check, so even an empty block leaves one
            // ready; a len of zero or less feeds nothing.
            prepareDigestTool();
            if (len > 0) digestTool.BlockUpdate(data, pos, len);
        }

        protected void prepareDigestTool()
        {
            if (digestTool == null)
            {
                digestTool = DigestUtilities.GetDigest(algorithm.id);
            }
        }

        public virtual void resetCalculation()
        {
            digestTool = null;
            result = null;
        }

        public DigestInfo getDigestInfo()
        {
            // The algorithm identifier is given explicit NULL parameters, the form used in
            // DigestInfo.
            return new DigestInfo(new AlgorithmIdentifier(algorithm.id, DerNull.Instance), getHash());
        }
    }
}
