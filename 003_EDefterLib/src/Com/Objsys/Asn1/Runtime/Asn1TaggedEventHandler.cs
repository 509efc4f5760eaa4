namespace Com.Objsys.Asn1.Runtime
{
    /// <summary>
    /// This interface is used to encompass both the ASN1 and XML neutral tagged XER event handler. It
    /// is up to the parser class that implements this interface to determine what
    /// features are supported. No references to ASN1 nor XML are necessary in the definition
    /// of this interface.
    /// </summary>
	public interface Asn1TaggedEventHandler
	{
		/// <summary>
        /// This method is called when the opening tag for a particular element is found. Available information
        /// to the caller is as follows:
        /// 1)	the tag. This is an indentifier for the named, or opening, XER element. If this tag
        ///     does not have a tag number - indicating use of resevered space in its tag number space -
        ///     then a value will not be passed.
        /// 2)	the length. This could be a no-op in the context of ASN1. The length is however passed
        ///     during the use of XML.
        /// 3)  tag and length bytes. This too could be a no-op in the context of XML since it only
        ///     really applies to the reading of pure ASN1-PER,BER etc data with the ASN1 specific
        ///     parser.
		/// </summary>
		/// <param name="tag">The element's ASN.1 tag.
		/// </param>
		/// <param name="len">The element's length in bytes, this is only legitimate if receiving
		/// XML data.
		/// </param>
		/// <param name="tagLenBytes">All bytes in a contiguous array in the order tag, length. These bytes
		/// only actually apply to ASN1.
		/// </param>
		void  StartElement(Asn1Tag tag, int len, byte[] tagLenBytes);
	
        /// <summary> This method is called at the element's closing tag."</summary>
        /// <param name="tag">The element's ASN.1 tag.
        /// </param>		
		void  EndElement(Asn1Tag tag);
		
		/// <summary>
		/// This method is called when the contents of the element are passed in the "data" 
		/// parameter.
		/// </summary>
		/// <param name="data">Element contents.
		/// 
		/// </param>
		void  Contents(byte[] data);
	}
}
