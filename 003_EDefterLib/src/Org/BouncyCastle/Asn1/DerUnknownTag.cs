using System;

using Org.BouncyCastle.Utilities;

namespace Org.BouncyCastle.Asn1
{
	/**
	 * Der UnknownTag object - this is used to hold explicitly tagged objects.
	 * <p>Explicitly tagged (base class DERObject) but holding unknown data in their
	 * base form. If you construct this from an encoded string it will encode as that
	 * string and may not be able to be read back by a system with no knowledge of the
	 * object with the corresponding tag number.</p>
	 * <p>Parse them with {@link Asn1TaggedObject#getObjectAt()} and create an Asn1Object using
	 * {@link Asn1Object#fromByteArray()} with the contents of the Der Unknown object.</p>
	 */
	[System.Runtime.InteropServices.ComVisible(false)]
	public class DerUnknownTag
		: Asn1Object
	{
		private readonly bool		isConstructed;
		private readonly int		tag;
		private readonly byte[]		dataBytes;

		/// <summary>
		/// Marks the object as primitive.
		/// </summary>
		public DerUnknownTag(int tag, byte[] data)
			: this(false, tag, data)
		{
		}

		public DerUnknownTag(
			bool	isConstructed,
			int		tag,
			byte[]	data)
		{
			// data is stored without copying, so later changes to the caller's array change the
			// encoding, equality and hash code.
			if (data == null)
				throw new ArgumentNullException("data");

			this.isConstructed = isConstructed;
			this.tag = tag;
			this.dataBytes = data;
		}

		public bool IsConstructed
		{
			get { return isConstructed; }
		}

		public int Tag
		{
			get { return tag; }
		}

		public byte[] GetData()
		{
			return dataBytes;
		}

		internal override void EncodeTo(DerOutputStream derOut)
		{
			// The constructed flag is combined with the tag number, and dataBytes is written as
			// the contents unchanged.
			derOut.WriteEncoded(isConstructed ? Asn1Tags.Constructed : 0, tag, dataBytes);
		}

		protected override bool Asn1Equals(
			Asn1Object asn1Object)
		{
			DerUnknownTag other = asn1Object as DerUnknownTag;
			if (other == null)
				return false;

			// Equal only when flag, tag number and contents all match.
			return isConstructed == other.isConstructed && tag == other.tag && Arrays.AreEqual(dataBytes, other.dataBytes);
		}

		protected override int Asn1GetHashCode()
		{
			// Uses the same three fields as Asn1Equals, so equal objects hash alike.
			return isConstructed.GetHashCode() ^ tag.GetHashCode() ^ Arrays.GetHashCode(dataBytes);
		}
	}
}
