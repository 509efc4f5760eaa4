using Org.BouncyCastle.Math;
using Com.Objsys.Asn1.Runtime;
using tr.gov.tubitak.uekae.esya.api.asn.cms;

namespace asn.src.tr.gov.tubitak.uekae.esya.api.asn.esya
{
	#region ESYAParametreleri

	/// <summary>
	/// C# wrapper for ESYAParametreleri of type {iso(1) member-body(840) tr(113549) 1 9 16 1.53 EBA_kavramlar(2) 2 ESYA_Parametreler(1)}.<p/>
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class EESYAParametreleri : global::tr.gov.tubitak.uekae.esya.api.asn.BaseASNWrapper<global::tr.gov.tubitak.uekae.esya.asn.esya.ESYAParametreleri>
	{
		public EESYAParametreleri(global::tr.gov.tubitak.uekae.esya.asn.esya.ESYAParametreleri aObject) : base (aObject)
		{
		}

		/// <summary>
		/// The byte array is handed to the base constructor together with an empty
		/// ESYAParametreleri to hold its contents.
		/// </summary>
		public EESYAParametreleri(byte[] aBytes) : base(aBytes, new global::tr.gov.tubitak.uekae.esya.asn.esya.ESYAParametreleri())
		{
		}

		/// <summary>
		/// Constructs a wrapper from an array of wrapper object type {@link tr.gov.tubitak.uekae.esya.api.asn.esya.EESYAParametre}.
		/// </summary>
		public EESYAParametreleri (global::tr.gov.tubitak.uekae.esya.api.asn.esya.EESYAParametre[] esyaParametres) : base(new global::tr.gov.tubitak.uekae.esya.asn.esya.ESYAParametreleri())
		{
			// The inner objects of the given wrappers become the elements, in the same order.
			mObject.elements = unwrapArray<global::tr.gov.tubitak.uekae.esya.asn.esya.ESYAParametre, global::tr.gov.tubitak.uekae.esya.api.asn.esya.EESYAParametre>(esyaParametres);
		}

		/// <summary>
		/// </summary>
		/// <returns>
		/// An array of wrapper object of type {@link tr.gov.tubitak.uekae.esya.api.asn.esya.EESYAParametre}.
		/// </returns>
		public global::tr.gov.tubitak.uekae.esya.api.asn.esya.EESYAParametre[] getEsyaParametres ()
		{
			// Builds new wrappers around mObject.elements on each call.
			return wrapArray<global::tr.gov.tubitak.uekae.esya.api.asn.esya.EESYAParametre, global::tr.gov.tubitak.uekae.esya.asn.esya.ESYAParametre>(mObject.elements, typeof(global::tr.gov.tubitak.uekae.esya.api.asn.esya.EESYAParametre));
		}
	}

	#endregion

	#region ESYASertifikaIptalTalep

	/// <summary>
	/// C# wrapper for ESYASertifikaIptalTalep of type {iso(1) member-body(840) tr(113549) 1 9 16 1.53 EBA_kavramlar(2) 1 ESYA_Sertifika_Iptal_Talep(1)}.<p/>
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class EESYASertifikaIptalTalep : global::tr.gov.tubitak.uekae.esya.api.asn.BaseASNWrapper<global::tr.gov.tubitak.uekae.esya.asn.esya.ESYASertifikaIptalTalep>
	{
		public EESYASertifikaIptalTalep(global::tr.gov.tubitak.uekae.esya.asn.esya.ESYASertifikaIptalTalep aObject) : base (aObject)
		{
		}

		public EESYASertifikaIptalTalep(byte[] aBytes) : base(aBytes, new global::tr.gov.tubitak.uekae.esya.asn.esya.ESYASertifikaIptalTalep())
		{
		}

		/// <summary>
		/// Will construct an {@link ESYASertifikaIptalTalep}
		/// </summary>
		public EESYASertifikaIptalTalep(global::tr.gov.tubitak.uekae.esya.api.asn.esya.EESYASertifikaIptalTalep_kartSeriNo kartSeriNo, string kayitciAdi, global::tr.gov.tubitak.uekae.esya.api.asn.esya.EESYASertifikaIptalTalep_islemTipi islemTipi) : base(new global::tr.gov.tubitak.uekae.esya.asn.esya.ESYASertifikaIptalTalep(kartSeriNo.getObject(), new Asn1UTF8String(kayitciAdi), islemTipi.getObject()))
		{
		}

		/// <summary>
		/// </summary>
		/// <returns>
		/// A wrapper of type {@link tr.gov.tubitak.uekae.esya.api.asn.esya.EESYASertifikaIptalTalep_kartSeriNo}.
		/// </returns>
		public global::tr.gov.tubitak.uekae.esya.api.asn.esya.EESYASertifikaIptalTalep_kartSeriNo getSertifikaIptalTalep_kartSeriNo ()
		{
			// Creates a new wrapper around mObject.kartSeriNo on each call.
			return new global::tr.gov.tubitak.uekae.esya.api.asn.esya.EESYASertifikaIptalTalep_kartSeriNo(mObject.kartSeriNo);
		}

		/// <summary>
		/// </summary>
		/// <returns>
		/// A string.
		/// </returns>
		public string getKayitciAdi ()
		{
			// kayitciAdi must be present; if it is null this throws NullReferenceException.
			return mObject.kayitciAdi.mValue;
		}

		/// <summary>
		/// </summary>
		/// <returns>
		/// A wrapper of type {@link tr.gov.tubitak.uekae.esya.api.asn.esya.EESYASertifikaIptalTalep_islemTipi}.
		/// </returns>
		public global::tr.gov.tubitak.uekae.esya.api.asn.esya.EESYASertifikaIptalTalep_islemTipi getIslemTipi ()
		{
			return new global::tr.gov.tubitak.uekae.esya.api.asn.esya.EESYASertifikaIptalTalep_islemTipi(mObject.islemTipi);
		}
	}

	#endregion

	#region ESYASimAnahtari

	/// <summary>
	/// C# wrapper for ESYASimAnahtari of type {iso(1) member-body(840) tr(113549) 1 9 16 1.53 EBA_kavramlar(2) 3 ESYASimAnahtari(1)}.<p/>
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class EESYASimAnahtari : global::tr.gov.tubitak.uekae.esya.api.asn.BaseASNWrapper<global::tr.gov.tubitak.uekae.esya.asn.esya.ESYASimAnahtari>
	{
		public EESYASimAnahtari(byte[] aBytes) : base(aBytes, new global::tr.gov.tubitak.uekae.esya.asn.esya.ESYASimAnahtari())
		{
		}

		public EESYASimAnahtari(global::tr.gov.tubitak.uekae.esya.asn.esya.ESYASimAnahtari aObject) : base(aObject)
		{
		}

		/// <summary>
		/// hashAlg and simetrikAlg must not be null, because getObject is called on both.
		/// </summary>
		public EESYASimAnahtari(long anahNo, global::tr.gov.tubitak.uekae.esya.api.asn.x509.EAlgorithmIdentifier hashAlg, global::tr.gov.tubitak.uekae.esya.api.asn.x509.EAlgorithmIdentifier simetrikAlg, byte[] anahtarBytes) : base(new global::tr.gov.tubitak.uekae.esya.asn.esya.ESYASimAnahtari(anahNo, hashAlg.getObject(), simetrikAlg.getObject(), anahtarBytes))
		{
		}

		/// <summary>
		/// </summary>
		/// <returns>
		/// A byte[].
		/// </returns>
		public byte[] getAnahtarBytes ()
		{
			// Hands back the array held in anahtarBytes, not a copy, so changing it changes the
			// key held by this object.
			return mObject.anahtarBytes.mValue;
		}

		/// <summary>
		/// </summary>
		/// <returns>
		/// A long.
		/// </returns>
		public long getAnahtarNo ()
		{
			return mObject.anahNo.mValue;
		}

		/// <summary>
		/// Returns simetrikAlg, the symmetric algorithm, not hashAlg.
		/// </summary>
		public global::tr.gov.tubitak.uekae.esya.api.asn.x509.EAlgorithmIdentifier getAlgorithmIdentifier ()
		{
			return new global::tr.gov.tubitak.uekae.esya.api.asn.x509.EAlgorithmIdentifier(mObject.simetrikAlg);
		}
	}

	#endregion
}
