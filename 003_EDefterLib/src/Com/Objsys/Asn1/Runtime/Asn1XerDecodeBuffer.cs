namespace Com.Objsys.Asn1.Runtime {
	/// <summary>
	/// Holds only the XML source; decoding reads it through InputSource.
	/// </summary>
	public class Asn1XerDecodeBuffer {
		protected internal XmlSource mInputSource;
		public Asn1XerDecodeBuffer(string source) {
			mInputSource = new XmlSource(source);
		}
		/// <summary>Access to the input source for derived classes.</summary>
		/// <returns>InputSource</returns>
		public virtual XmlSource InputSource {
			get {
				return mInputSource;
			}
		}
	}
}
