using System;

namespace Com.Objsys.Asn1.Runtime
{
	/// <summary> This interface is used to encompass both the ASN1 and XML neutral named XER event handler. It
	/// it is up to the parser class that implements this interface to determine what
	/// features are supported. No references to ASN1 nor XML are necessary in the definition
	/// of this interface.
	/// </summary>
	public interface Asn1NamedEventHandler
	{
		/// <summary> This method is called when the opening tags for the element are found. There
		/// are two parameters:
		/// 1) 		The element's name.
		/// 2) 		The element's element number.
		/// </summary>
		/// <param name="name">The name of the ASN1 or XML element.
		/// </param>
		/// <param name="index">The element's number.
		/// </param>
		void  StartElement(System.String name, int index);
		
		/// <summary> This method is called at the named elements closing tag."/></summary>
		/// <param name="name">The name of the ASN1 or XML element.
		/// </param>
		/// <param name="index">The element's number.
		/// </param>
		void  EndElement(System.String name, int index);


        // Application specific events.
        /// <summary> This method is called for any of the various scalar types so the application
        /// has the opportunity to change the default string values that the parser has
        /// discovered.
        /// </summary>
        /// <param name="svalue">The default string value.
        /// </param>
        /// <param name="typeCode">A short that identified the ASN1 or XML type of the character
        /// string. Please see the Asn1TypeDecl class for the various types.
        /// </param>
		void Characters(System.String svalue, short typeCode);
	}
}
