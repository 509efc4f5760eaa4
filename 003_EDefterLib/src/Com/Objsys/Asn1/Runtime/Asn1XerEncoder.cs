using System;
using Com.Objsys.Iso.X660x680;

namespace Com.Objsys.Asn1.Runtime
{
	/// <summary> 
	/// An interface that defines output neutral methods that allow an ASN1 object to 
	/// use XER Basic, XER Canonical, or XER Cannonical Minumum Length output methods 
	/// in a seamless and output independent way. To do this, the the XerContext class
	/// maintains state dependent semantics for handling the various requirements of
	/// the XER specification. The output object that encodes its specific output data
	/// has to implement the context interfaace
	/// </summary>
    public interface Asn1XerEncoder : Asn1XmlXerEncoder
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
			// Asn1XmlEncoder declares a State with the same signature. A class implementing both
			// interfaces satisfies both with one property unless it implements them explicitly.
			get;
			// The interface cannot restrict the values to the Asn1BaseCoder constants. Any range
			// check belongs to the implementing class.
			set;
		}
		
		/// <summary>
		/// This method uses the Copy method in Asn1XmlXerEncoder to contruct a start element
		/// in either out native mode
		/// </summary>
		/// <param name="elemName">The element's name.
		/// 
		/// </param>
        void EncodeStartElement(System.String elemName);

		
		/// <summary>
		/// This method uses the Copy method in Asn1XmlXerEncoder to contruct an end element
		/// in either out native mode
		/// </summary>
		/// <param name="elemName">The element's name.
		/// 
		/// </param>
        void EncodeEndElement(System.String elemName);
		
		
		/// <summary>
		/// Encodes an "empty" element, one that has no data.
		/// </summary>
		/// <param name="elemName">Element name.
		/// </param>
        void EncodeEmptyElement(System.String elemName);
		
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
        void EncodeNamedValue(System.String valueName, System.String elemName);

        /// <summary>
        /// Encodes a element with associated data that is only used for
        /// Named Only INTEGER and Named Only ENUMERATED instances.
        /// </summary>
        /// <param name="elemName">the name of the element
        /// </param>
        /// <param name="valueName">the value of the element
        /// </param>
        void EncodeRealValue(System.Double valueName, System.String elemName);
	}
}
