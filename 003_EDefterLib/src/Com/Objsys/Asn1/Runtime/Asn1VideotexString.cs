/*
 * Models the ASN.1 VideotexString type (tag number 21 in the standard), passing BER encoding and
 * decoding to the variable-width string base with one shared static tag.
 */
namespace Com.Objsys.Asn1.Runtime {
    [System.Serializable]
    public class Asn1VideotexString : Asn1VarWidthCharString {
        public static readonly Asn1Tag _TAG;
        public Asn1VideotexString() : base((short)21) {
        }
        public Asn1VideotexString(string data) : base(data, (short)21) {
        }
        static Asn1VideotexString() => _TAG = new Asn1Tag((short)0, (short)0, 21);
        public override void Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength) => Decode(buffer, explicitTagging, implicitLength, _TAG);
        public override int Encode(Asn1BerEncodeBuffer buffer, bool explicitTagging) => Encode(buffer, explicitTagging, _TAG);
        /// <summary>
        /// Stream output skips the base helper and writes mValue through the stream with the same
        /// shared tag.
        /// </summary>
        public override void Encode(Asn1BerOutputStream outs, bool explicitTagging) => outs.EncodeCharString(mValue, explicitTagging, _TAG);
    }
}
