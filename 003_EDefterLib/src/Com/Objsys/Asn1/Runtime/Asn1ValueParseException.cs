/*
 * Reports a failure to parse an ASN.1 value, and adds a fixed label before every message.
 */
namespace Com.Objsys.Asn1.Runtime {
    [System.Serializable]
    public class Asn1ValueParseException : Asn1Exception {
        public Asn1ValueParseException(string text) : base("ValueParseException: " + text) {
        }
        public Asn1ValueParseException(string text, int offset) : base("ValueParseException: " + text + " at " + offset) {
        }
    }
}
