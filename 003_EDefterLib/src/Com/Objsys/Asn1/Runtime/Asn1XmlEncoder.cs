using System;
using Com.Objsys.Iso.X660x680;


namespace Com.Objsys.Asn1.Runtime
{
	/// <summary>
	/// This interface is used by the ASN1 base classes. It defines the XML output encoder
	/// that is associated with the current ASN1 encode process.
	/// </summary>
    public interface Asn1XmlEncoder : Asn1XmlXerEncoder
	{
		/// <summary>
		/// Gets or Sets the current state of the XER parsing object. This object passes
		/// itself to the ASN1 objects auto generated Encode methods. The values
		/// that State can assume are defined by the ISO standard and are all defined here.
		/// </summary>
		/// <value> One of the constants defined in Asn1BaseCoder.
		/// 
		/// </value>
		/// <returns> One of the constants defined in Asn1BaseCoder.
		/// </returns>
		int State
		{
			// Settable here as well as in Asn1XerEncoder. A shared implementation has one State
			// value for both roles.
			get; set;
		}

        /// <summary>
        /// Get-only: callers can read the helper but cannot swap it through this interface. The
        /// encoder owns it.
        /// </summary>
        Asn1XmlEncodeHelper Helper
        {
            get;
        }
		
		/// <summary>
		/// Saves the associated XSI attribute info to be added during the next element start function. Since
		/// the emission of this information would break the xer formatting just store it and add it when
		/// necessary.
		/// </summary>
        void SetXSIAttrs(Asn1XmlXSIAttrs value);
		
		/// <summary>
		/// Encodes an attribute with the given qualified name and data.
		/// </summary>
		/// <param name="qname">The attribute's name.
		/// 
		/// </param>
        void EncodeAttr(System.String qname, System.String data);
		
		
		/// <summary>
		/// This method uses the Copy method in Asn1XmlXerEncoder to contruct a start element
		/// in either out native mode
		/// </summary>
		/// <param name="elemName">The element's name.
		/// 
		/// </param>
        void EncodeStartElement(System.String elemName, System.String nsPrefix, bool terminate);

		
		/// <summary>
		/// This method uses the Copy method in Asn1XmlXerEncoder to contruct an end element
		/// in either out native mode
		/// </summary>
		/// <param name="elemName">The element's name.
		/// 
		/// </param>
        void EncodeEndElement(System.String elemName, System.String nsPrefix);
		
		
		/// <summary>
		/// Encodes an "empty" element, one that has no data.
		/// </summary>
		/// <param name="elemName">Element name.
		/// </param>
        void EncodeEmptyElement(System.String elemName, System.String nsPrefix, bool terminate);
		
		/// <summary>
		/// Encodes a element with associated data that is only used for
		/// Named Only INTEGER and Named Only ENUMERATED instances.
		/// </summary>
		/// <param name="elemName">the name of the element
		/// 
		/// </param>
		/// <param name="valueName">the value of the element
		/// 
		/// </param>
        void EncodeNamedValue(System.String valueName, System.String elemName, System.String nsPrefix);

        /// <summary>
        /// Encodes a element with associated data that is only used for
        /// Named Only INTEGER and Named Only ENUMERATED instances.
        /// </summary>
        /// <param name="elemName">the name of the element
        /// </param>
        /// <param name="valueName">the value of the element
        /// </param>
        void EncodeDoubleValue(System.Double valueName, System.String elemName, System.String nsPrefix);

		/// <summary>
		/// Encodes the XSI attributes that have been associated with a class via the SetXSIAttrs
		/// attribute.
		/// </summary>
        void  EncodeXSIAttrs();	
	}
}
