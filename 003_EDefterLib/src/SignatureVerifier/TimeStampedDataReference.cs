/*
 * Holds what a timestamp covers, either a CMS signer's information or raw bytes. getData returns
 * the signer's signature value when signer information was given, otherwise the raw data, or null
 * when neither is set.
 */
using Org.BouncyCastle.Cms;

namespace SignatureVerifier
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class TimeStampedDataReference
    {
        private SignerInformation info;
        private byte[] data;

        public TimeStampedDataReference(SignerInformation info)
        {
            this.info = info; //signerInfo
        }

        public TimeStampedDataReference(byte[] data)
        {
            this.data = data;
        }

        public byte[] getData()
        {
            byte[] res;
            if (info != null)
                res = info.GetSignature();
            else if (data != null)
                res = data;
            else
                res = null;
            return res;
        }
    }
}
