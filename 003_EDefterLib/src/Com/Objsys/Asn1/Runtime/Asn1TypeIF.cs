using System;
using System.IO;

namespace Com.Objsys.Asn1.Runtime
{
	/// <summary>
    /// The interface that defines the methods that must be defined
    /// for any ASN1 type.  Note that the application developer should
    /// not use these methods, but can use the wrapper methods that
    /// can be found in other ASN1 base classes.
	/// </summary>
    public interface Asn1TypeIF
	{
		/// <summary>
		/// Decodes a structure that uses BER encoding rules.
		/// </summary>
		/// <param name="buffer">This stream is extended
		/// by Asn1BerDecodeBuffer. This class contains no user
		/// visible fields and provides no public methods.
		/// </param>
		/// <param name="explicitTagging">if true then Decode must
		/// expect tags
		/// </param>
        /// <param name="implicitLength"></param>
		/// <throws>  Asn1Exception if a decoding error occurs </throws>
		/// <throws>  IOException if an I/O error occurs </throws>
		void Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength);
		
		/// <summary>
		/// Encodes a structure that uses BER encoding rules.
		/// </summary>
		/// <param name="buffer">This stream
		/// is extended by Asn1BerEncodingBuffer. This class contains
		/// no user visible fields and provides no public methods.
		/// </param>
		/// <param name="explicitTagging">if true then insert the tags
		/// </param>
		/// <returns>the length in bytes of the encoding
		/// </returns>
		/// <throws>  Asn1Exception if an encoding error occurs </throws>
		/// <throws>  IOException if an I/O error occurs </throws>
		int Encode(Asn1BerEncodeBuffer buffer, bool explicitTagging);
		
		/// <summary>
		/// Decodes a structure that uses PER encoding rules.
		/// </summary>
		/// <param name="buffer">This stream
		/// is extended by Asn1PerDecodeBuffer. This class contains
		/// no user visible fields and provides no public methods.
		/// 
		/// </param>
		/// <throws>  Asn1Exception if a decoding error occurs </throws>
		/// <throws>  IOException if an I/O error occurs </throws>
		void Decode(Asn1PerDecodeBuffer buffer);
		
		/// <summary>
		/// Encodes a structure that uses PER encoding rules.
		/// </summary>
		/// <param name="buffer">This stream
		/// is extended by Asn1PerEncodeBuffer. This class contains
		/// no user visible fields and provides no public methods.
		/// 
		/// </param>
		/// <throws>  Asn1Exception if an encoding error occurs </throws>
		/// <throws>  IOException if an I/O error occurs </throws>
		void Encode(Asn1PerEncodeBuffer buffer);
		
		/// <summary>
		/// Encodes a structure with XER Basic or Canonical rules
		/// </summary>
		/// <param name="xer">This stream
		/// is extended by Asn1XerOutputStream. This class contains
		/// no user visible fields and provides no public methods.
		/// 
		/// </param>
		/// <throws>  Asn1Exception if an encoding error occurs </throws>
		/// <throws>  IOException if an I/O error occurs </throws>
		void Encode(Asn1XerEncoder buffer);

		/// <summary>
		/// Asn1XerEncoder and Asn1XmlEncoder both extend Asn1XmlXerEncoder. If one object
		/// implements both, passing it unconverted to Encode is ambiguous and will not compile, so
		/// cast it to the interface wanted. This overload also receives the element name from the
		/// caller.
		/// </summary>
		void Encode(Asn1XerEncoder buffer, System.String elemName);

        /// <summary>
        /// XML rather than XER encoding. Asn1XmlEncoder adds namespace prefixes, attributes and XSI
        /// attributes that Asn1XerEncoder does not offer, so the two overloads cannot share one
        /// encoder contract.
        /// </summary>
        void Encode(Asn1XmlEncoder buffer);

        /// <summary>
        /// Carries the element name and namespace prefix, matching the nsPrefix parameters on
        /// Asn1XmlEncoder's start, end, empty and named-value element methods. The same
        /// one-object-two-interfaces ambiguity applies here.
        /// </summary>
        void Encode(Asn1XmlEncoder buffer, System.String elemName, System.String nsPrefix);
		
		/// <summary>
		/// Decodes a structure with XML encoding rules.
		/// </summary>
		/// <paramref name="reader">This reader stream will be managed by the generated applications'
		/// XmlSaxParser class. The type will always be
		/// Com.Objsys.Asn1.Runtime.XmlSaxCoreParser.
		/// SAX drop down (SaxDropDown.cs) passes Asn1XmlSaxParser as the
		/// reader class to the Decode method
		/// <throws>  Asn1Exception if an decoding error occurs </throws>
		/// <throws>  IOException if an I/O error occurs </throws>
		/// <paramref name="reader"></paramref>
		void Decode(System.Object reader, System.String xmlURI);
        /// <summary>
        /// Decodes a structure with XML encoding rules.
        /// </summary>
        /// <paramref name="reader">This reader is an UNOPENED System.IO.FileStream. The required file
        /// that should be opened etc resides within this class and is accessible
        /// from within the base class to the ASN1 sequence, 
        /// Com.Objsys.Asn1.Runtime.Asn1StreamSequence. In order to decode this 
        /// UNOPENED file you must know its name, which is provided. The java
        /// version does not use a System.IO.FileStream class, it uses a 
        /// System.IO.BufferedReader class. As a result, the FileStream has
        /// to be opened at this point. The BufferedReader already comes
        /// provisioned with the correct file to parse in the java version.
        /// </paramref>
        /// <throws>  Asn1Exception if an encoding error occurs </throws>
        void Decode(System.Object reader, Stream byteStream);	
		
        /// <summary>
        /// Sets an Asn1OpenType.
        /// </summary>
        void SetOpenType();
		 
		/// <summary>
		/// Identifies an Asn1OpenType field.		 
		/// OpenType is used in the ASN1 PER encoding scheme.
		/// </summary>
		/// <returns>true, if Asn1OpenType object
		/// </returns>
		bool IsOpenType();
		
		/// <summary>The BER encoder is currently used by XmlPrinter
		/// 
		/// </summary>
		/// <param name="outs">An object fo type Asn1BerOutputStream that encodes
		/// the ASN1 type using BER encoding rules.
		/// </param>
		void Encode(Asn1BerOutputStream outs, bool explicitTagging);
		
		/// <summary> The interface for Per.Asn1OutputStream encoding.
		/// 
		/// </summary>
		/// <param name="outs">An object fo type Asn1PerOutputStream that encodes
		/// the ASN1 type using PER encoding rules.
		/// </param>
		void Encode(Asn1PerOutputStream outs);		
		
		/// <summary>
		/// Prints the contents of an ASN1 type that uses PER encoding rules.
		/// </summary>
		/// <param name="outs">An object that extends type TextWriter as its output stream.
		/// </param>
		/// <param name="varName">The name of the variable being printed.
		/// </param>
		/// <param name="level">The level of indentation to use when printing this value.
		/// 
		/// </param>
		void Print(System.IO.TextWriter outs, System.String varName, int level);
    }
}
