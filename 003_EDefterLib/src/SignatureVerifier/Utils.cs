/*
 * Small helpers: uppercase hex text of a byte array, and a fixed lookup from algorithm ids to
 * digest names.
 */
using System.Collections.Generic;
using Org.BouncyCastle.Utilities.Encoders;

namespace SignatureVerifier
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public static class Utils
    {
        public static string ToHex(byte[] data)
        {
            // Null gives "" rather than an exception; bytes {0x0a, 0xff} give "0AFF".
            return data == null ? "" : Hex.ToHexString(data).ToUpperInvariant();
        }
    }

    /// <summary>
    /// Digest name of a signature algorithm id (Bouncy Castle's own CmsSignedHelper is internal).
    /// Unknown ids come back as they are.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class CmsSignedHelper
    {
        /// <summary>
        /// Keys are dotted ids, compared exactly; the values are the only names this lookup can
        /// return.
        /// </summary>
        private static readonly Dictionary<string, string> digestNames = new Dictionary<string, string>
        {
            {"1.3.14.3.2.29", "SHA1"},
            {"1.2.840.113549.1.1.5", "SHA1"},
            {"1.2.840.113549.1.1.11", "SHA256"},
            {"1.2.840.113549.1.1.12", "SHA384"},
            {"1.2.840.113549.1.1.13", "SHA512"},
            {"2.16.840.1.101.3.4.2.2", "SHA384"}
        };

        public string GetDigestAlgName(string algorithmOid)
        {
            string name;
            // An id not in the table, such as "1.2.3", comes back unchanged as its own name; a
            // null id throws from the dictionary.
            return digestNames.TryGetValue(algorithmOid, out name) ? name : algorithmOid;
        }
    }
}
