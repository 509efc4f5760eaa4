/*
 * Holds a signature and a public-key remainder as two octet strings carried under application
 * primitive tags 55 and 56. Decode reads them in that order straight from the buffer, with no
 * outer tag. Encode writes them back, and Print writes an indented dump.
 */
using Com.Objsys.Asn1.Runtime;
using System.IO;

using tr.gov.tubitak.uekae.esya.asn.common;

namespace asn.src.tr.gov.tubitak.uekae.esya.api.asn.cvc
{
	#region SignatureAndPukRemainder

	/// <summary>
	/// Base class for SignatureAndPukRemainder type.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class SignatureAndPukRemainder : Asn1Type
	{
		public SignatureAndPukRemainder (): base()
		{
			// Decode also runs Init, so a reused instance starts with both fields null.
			Init();
		}

		public SignatureAndPukRemainder(Asn1OctetString signature_, Asn1OctetString puKRemainder_)
		{
			signature = signature_;
			puKRemainder = puKRemainder_;
		}

		public SignatureAndPukRemainder(byte[] signature_, byte[] puKRemainder_)
		{
			signature = new Asn1OctetString(signature_);
			puKRemainder = new Asn1OctetString(puKRemainder_);
		}

		public void Init()
		{
			this.signature = null;
			this.puKRemainder = null;
		}

		public override void Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength)
		{
			Init();

			Asn1Tag signatureTag = new Asn1Tag(Asn1Tag.APPL, Asn1Tag.PRIM, 55);
			// Decode always reads both tags in sequence, even though Encode leaves out a null
			// puKRemainder.
			int signatureLen = MatchTag(buffer, signatureTag);
			int signatureEnd = buffer.ByteCount + signatureLen;
			signature = new Asn1OctetString();
			signature.Decode(buffer, false, signatureLen);

			Asn1Tag puKRemainderTag = new Asn1Tag(Asn1Tag.APPL, Asn1Tag.PRIM, 56);
			int puKRemainderLen = MatchTag(buffer, puKRemainderTag);
				int puKRemainderEnd = buffer.ByteCount + puKRemainderLen;
				puKRemainder = new Asn1OctetString();
				puKRemainder.Decode(buffer, false, puKRemainderLen);
		}

		public override int Encode(Asn1BerEncodeBuffer buffer, bool explicitTagging)
		{
			int totalEncodedLen = 0;
			int encodedLen;

			// puKRemainder is written before signature because the BER encode buffer fills from
			// its end, so the output still reads signature and then puKRemainder.
			if (puKRemainder != null)
			{
				encodedLen = puKRemainder.Encode(buffer, false);
				encodedLen += buffer.EncodeTagAndLength((short)Asn1Tag.APPL, (short)Asn1Tag.PRIM, 56, encodedLen);
				totalEncodedLen += encodedLen;
			}

			encodedLen = signature.Encode(buffer, false);
			encodedLen += buffer.EncodeTagAndLength((short)Asn1Tag.APPL, (short)Asn1Tag.PRIM, 55, encodedLen);
			totalEncodedLen += encodedLen;

			// Length of both tagged parts. No outer tag such as TAG is added here, and
			// explicitTagging is not consulted.
			return totalEncodedLen;
		}

		public override void Print (TextWriter _out, string _varName, int _level)
		{
			Indent(_out, _level);
			_out.WriteLine(_varName + " {");

			// Null fields are left out of the dump.
			if (signature != null)
				signature.Print (_out, "signature", _level + 1);
			if (puKRemainder != null)
				puKRemainder.Print (_out, "puKRemainder", _level + 1);

			Indent(_out, _level);
			_out.WriteLine("}");
		}

		public Asn1OctetString signature;
		public Asn1OctetString puKRemainder;

		public static readonly Asn1Tag TAG = new Asn1Tag (Asn1Tag.APPL, Asn1Tag.CONS, 33);
	}

	#endregion

}
