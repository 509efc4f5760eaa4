/*
 * Carries the result of matching one signature: an error code, flags telling whether the signed
 * attributes, the data and a countersignature matched, the signer's certificate, and the data
 * digests involved.
 */
using Org.BouncyCastle.X509;

namespace SignatureVerifier
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class SignMatch
    {
        /// <summary>
        /// NONE means no error was recorded; the other values name a failure such as a missing
        /// certificate or a missing or corrupt message digest.
        /// </summary>
        public enum Error
        {
            NONE = 0,
            CERTIFICATE_NOT_FOUND = 1,
            ERROR_DECRYPTING = 2,
            NO_MESSAGEDIGEST = 3,
            CORRUPT_MESSAGEDIGEST = 4
        }

        public Error error;
        private bool _matchAttributes;
        private bool _matchData;
        /*a final signed signatures can have a countersign of the signing data*/
        private bool _matchCounterSign;

        public SignMatch()
        {

        }

        public virtual bool matchAttributes
        {
            get { return _matchAttributes; }
            set { _matchAttributes = value; }
        }

        public virtual bool matchCounterSign
        {
            get { return _matchCounterSign; }
            set { _matchCounterSign = value; }
        }

        public virtual bool matchData
        {
            get { return _matchData; }
            set { _matchData = value; }
        }

        public X509Certificate signerCert;
        public BaseDigest dataDigest;
        public BaseDigest dataDigestCMP;
    }
}
