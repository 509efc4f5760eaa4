using Com.Objsys.Asn1.Runtime;
using tr.gov.tubitak.uekae.esya.api.asn.cms;

namespace tr.gov.tubitak.uekae.esya.api.asn.cms
{
	#region EEnvelopedData

	/// <summary>
	/// C# wrapper for EnvelopedData of type {iso(1) member-body(2) us(840) rsadsi(113549) pkcs(1) pkcs7(7) envelopedData_(3)}.<p/>
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class EEnvelopedData : BaseASNWrapper<tr.gov.tubitak.uekae.esya.asn.cms.EnvelopedData>
	{
		public EEnvelopedData(tr.gov.tubitak.uekae.esya.asn.cms.EnvelopedData aObject) : base (aObject)
		{
		}

		public EEnvelopedData(byte[] aBytes) : base(aBytes, new tr.gov.tubitak.uekae.esya.asn.cms.EnvelopedData())
		{
		}

		/// <summary>
		/// </summary>
		/// <returns>
		/// A {@link UnprotectedAttributes}.
		/// </returns>
		public tr.gov.tubitak.uekae.esya.asn.cms.UnprotectedAttributes getUnprotectedAttributes ()
		{
			return mObject.unprotectedAttrs;
		}

		/// <summary>
		/// </summary>
		/// <param name="aAttr">
		/// An {@link UnprotectedAttributes}.
		/// </param>
		public void setUnprotectedAttributes (tr.gov.tubitak.uekae.esya.asn.cms.UnprotectedAttributes aAttr)
		{
			mObject.unprotectedAttrs = aAttr;
		}

		/// <summary>
		/// </summary>
		/// <returns>
		/// A {@link OriginatorInfo}.
		/// </returns>
		public tr.gov.tubitak.uekae.esya.asn.cms.OriginatorInfo getOriginatorInfo ()
		{
			return mObject.originatorInfo;
		}


		/// <summary>
		/// </summary>
		/// <param name="aOriginatorInfo">
		/// A {@link OriginatorInfo}.
		/// </param>
		/// 
		public void setOriginatorInfo (tr.gov.tubitak.uekae.esya.asn.cms.OriginatorInfo aOriginatorInfo)
		{
			mObject.originatorInfo = aOriginatorInfo;
		}

		/// <summary>
		/// </summary>
		/// <returns>
		/// A {@link RecipientInfo}.
		/// </returns>
		public tr.gov.tubitak.uekae.esya.asn.cms.RecipientInfo getRecipientInfo (int aIndex)
		{
			// Null when the envelope has no recipientInfos; an index outside the array throws
			// IndexOutOfRangeException.
			if (mObject.recipientInfos == null)
				return null;
			return mObject.recipientInfos.elements[aIndex];
		}

		/// <summary>
		/// </summary>
		/// <returns>
		/// A integer.
		/// </returns>
		public int getRecipientInfoCount ()
		{
			// Reports 0 when either the set or its element array is absent.
			if (mObject.recipientInfos != null && mObject.recipientInfos.elements != null)
				return mObject.recipientInfos.elements.Length;
			return 0;
		}

		/// <summary>
		/// </summary>
		/// <param name="aRecipientInfo">
		/// A {@link RecipientInfo}.
		/// </param>
		public void addRecipientInfo (tr.gov.tubitak.uekae.esya.asn.cms.RecipientInfo aRecipientInfo)
		{
			// An empty array is created first so that extendArray always has an array to copy
			// from.
			if (mObject.recipientInfos == null)
			{
				mObject.recipientInfos = new tr.gov.tubitak.uekae.esya.asn.cms.RecipientInfos();
				mObject.recipientInfos.elements = new tr.gov.tubitak.uekae.esya.asn.cms.RecipientInfo[0];
			}
			// Appends at the end, so earlier indices stay valid; duplicates are not checked.
			mObject.recipientInfos.elements = extendArray(mObject.recipientInfos.elements, aRecipientInfo);
		}

		/// <summary>
		/// </summary>
		/// <returns>
		/// A {@link EncryptedContentInfo}.
		/// </returns>
		public EEncryptedContentInfo getEncryptedContentInfo ()
		{
			// Wraps encryptedContentInfo anew on each call.
			return new EEncryptedContentInfo(mObject.encryptedContentInfo);
		}

		/// <summary>
		/// </summary>
		/// <param name="aEncryptedContentInfo">
		/// A {@link EncryptedContentInfo}.
		/// </param>
		public void setEncryptedContentInfo (EEncryptedContentInfo aEncryptedContentInfo)
		{
			// Stores the wrapper's inner object; a null argument throws NullReferenceException.
			mObject.encryptedContentInfo = aEncryptedContentInfo.getObject();
		}

		public void setVersion (long aVersion)
		{
			mObject.version = new tr.gov.tubitak.uekae.esya.asn.cms.CMSVersion (aVersion);
		}

		public int getVersion ()
		{
			// Narrows the stored long to int; version must have been set or decoded first.
			return (int)mObject.version.mValue;
		}
	}

	#endregion
}
