using System;

namespace Com.Objsys.Asn1.Runtime
{
    /// <summary>
    /// This interface will be used by all classes that implement the XmlNativeEncoder or
    /// XerNativeEncoder interfaces.
    /// </summary>
    public interface Asn1XmlXerEncoder
	{
		/// <summary>
		/// Get-only. The encoder supplies the context, and callers only read it.
		/// </summary>
		Asn1Context Context
		{
			get;
		}
		
		/// <summary>
		/// Encodes a byte into XML friendly format. The bytes should be either
        /// alphanumeric or one of the special chars that XML is prepared to handle
		/// </summary>
		/// <param name="data">the byte to encode
		/// 
		/// </param>
        void Copy(byte data);

        /// <summary>
        /// Copies the data in the array to the output stream
        /// </summary>
        /// <param name="data">data to be encoded
        /// </param>
        /// <throws>  Asn1Exception if a XML I/O error </throws>
        /// <throws>  IOException if a I/O error </throws>
        void Copy(byte[] data);

        /// <summary>
        /// Copies the data in the array to the output stream
        /// @param data the data to encode
        /// @param off offset into the data array
        /// @param len the length to encode in bytes
        /// @exception Asn1Exception if a XML I/O error
        /// @exception IOException if a I/O error
        /// </summary>
        void Copy(byte[] data, int off, int len);

        /// <summary>
        /// Copies the data in the string to the output stream. If data is null the method
        /// writes the null string to the output stream
        /// </summary>
        /// <param name="data">the string
        /// </param>
        /// <throws>  Asn1Exception if a XML I/O error </throws>
        /// <throws>  IOException if a I/O error </throws>
        void Copy(System.String data);
		
		/// <summary>
		/// Increments the level - typically used for native XML mapping
		/// </summary>
        void IncrLevel();
		
		/// <summary>
		/// Decrements the level - typically used for nativeXML mapping
		/// </summary>
        void DecrLevel();

        void EncodeByte(byte data);
        void EncodeData(System.String data);

        /// <summary>
        /// nbits counts bits, so the last byte may be partly unused. For example, nbits 10 spans
        /// two bytes, using 8 bits of the first and 2 of the second.
        /// </summary>
        void EncodeBinStrValue(byte[] bits, int nbits);
        /// <summary>
        /// There is no count or offset parameter, so the whole array is the value. Slice it
        /// beforehand if only part should be encoded.
        /// </summary>
        void EncodeHexStrValue(byte[] data);
		
		/// <summary>
		/// A helper method to Asn1XmlXerEncoder that encodes the end document for the parsing
        /// method. Although essentially an xml translation for an app, this method is also
        /// used by the ASN1 helper code too.
		/// </summary>
        void EncodeEndDocument();
		
		/// <summary>
		/// A helper method to Asn1XmlXerEncoder that encodes the start document for the parsing
        /// method. Although strictly an xml translation for an app, this method is also
        /// used by the ASN1 helper code too.
		/// </summary>
        void EncodeStartDocument();

        /// <summary>
        /// Encodes a start element. The element being encoded is an XSI long encoding scheme
        /// request, which is different from native encoding. If there is not name the tag
        /// is simply omitted.
        /// </summary>
        /// <param name="elemName">the name of the element</param>
        void EncodeNamedValueElement(System.String elemName);
        void Indent();
   }
}
