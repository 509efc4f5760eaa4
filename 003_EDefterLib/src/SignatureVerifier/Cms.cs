using System.Collections.Generic;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Tsp;
using Org.BouncyCastle.Cms;

namespace SignatureVerifier
{
    /// <summary>
    /// A CMS signed structure, here the time-stamp token of a XAdES SignatureTimeStamp: its signers
    /// and, for a time stamp, whether the stamped digest is that of the data it claims to stamp.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class Cms
    {
        public CmsSignedData originalCMS;
        public SignatureVerifier backreference;
        public TstInfo tinfo;
        public bool isTs;
        public bool globalMatch;
        public List<CmsSigner> signers = new List<CmsSigner>();
        public BaseDigest GlobalCmsDigest;
        public BaseDigest GlobalCmsDigestCMP;

        /// <summary>
        /// globalMatch is set when every signer verifies with its certificate from the token and,
        /// for a time stamp, the message imprint equals the digest of the stamped data.
        /// </summary>
        public Cms(CmsSignedData cms, SignatureVerifier owner, TimeStampedDataReference stampedData)
        {
            originalCMS = cms;
            backreference = owner;
            try
            {
                tinfo = TstInfo.GetInstance(Asn1Object.FromByteArray((byte[])cms.SignedContent.GetContent()));
                isTs = true;
            }
            catch
            {
                isTs = false;
            }

            bool match = true;
            foreach (SignerInformation si in cms.GetSignerInfos().GetSigners())
            {
                CmsSigner signer = new CmsSigner(si, this);
                var cert = CryptoUtils.FindX509(cms, si);
                signer.SetupChain(cert, null);
                bool verified = false;
                try
                {
                    verified = cert != null && si.Verify(cert);
                }
                catch
                {
                }
                signer.match.matchAttributes = verified;
                signer.match.matchData = verified;
                match &= verified;
                signers.Add(signer);
            }

            if (isTs)
            {
                DigestAlgorithm algorithm = new DigestAlgorithm(tinfo.MessageImprint.HashAlgorithm.Algorithm);
                GlobalCmsDigest = Digest.FromPrecalculatedData(algorithm, tinfo.MessageImprint.GetHashedMessage());
                byte[] data = stampedData == null ? null : stampedData.getData();
                GlobalCmsDigestCMP = data == null ? null : Digest.FromData(algorithm, data);
                match &= GlobalCmsDigestCMP != null && GlobalCmsDigest.compare(GlobalCmsDigestCMP);
            }
            globalMatch = match && signers.Count > 0;
        }
    }
}
