using System;
using System.IO;

namespace Com.Objsys.Asn1.Runtime
{
	/// <summary> 
	/// The interface Asn1PerEncoder defines methods that
	/// allow either aligned or unaligned PER encoding of 
	/// an ASN.1 type when implemented appropriately.<p>
	/// 
	/// Note that this interface is used internally by ASN1
	/// classes and should not be used by application developers.
	/// </summary>
	/// <version>  version 5.0
	/// 
	/// </version>
	public interface Asn1PerEncoder
	{
		/// <summary>
		/// Encodes the bit val
		/// </summary>
		/// <param name="val">the bit to encode
		/// 
		/// </param>
		/// <throws>  Asn1Exception if an encoding error </throws>
		/// <throws>  IOException if an I/O error occurs </throws>
		void  EncodeBit(bool val);
		
		/// <summary>
		/// Encodes the bit val
		/// </summary>
		/// <param name="val">the bit to encode
		/// </param>
		/// <param name="ident">the identifier used to determine if
		/// tracing is on for this field. This parameter is 
		/// ignored if tracing is not on.
		/// 
		/// </param>
		/// <throws>  Asn1Exception if an encoding error </throws>
		/// <throws>  IOException if an I/O error occurs </throws>
		void  EncodeBit(bool val, System.String ident);
		
		/// <summary>
		/// Encodes nbits bits from the right most bits in 
		/// val
		/// </summary>
		/// <param name="val">the bits to encode
		/// </param>
		/// <param name="nbits">the number of bits to encode
		/// 
		/// </param>
		/// <throws>  Asn1Exception if an encoding error </throws>
		/// <throws>  IOException if an I/O error occurs </throws>
		void  EncodeBits(byte val, int nbits);
		
		/// <summary>
		/// Encodes nbits bits from the array of bytes start at 
		/// the specified offset from the beginning of the byte array. 
		/// That is, the bits are packed into the beginning of the 
		/// specified offset.
		/// 
		/// </summary>
		/// <param name="val">the bytes containing the bits to encode
		/// </param>
		/// <param name="offset">the offset from the beginning of the byte
		/// array to start. For example, an offset of zero indicates no
		/// bytes should be skipped before start encoding bits.
		/// </param>
		/// <param name="nbits">the number of bits to encode
		/// 
		/// </param>
		/// <throws>  Asn1Exception if an encoding error </throws>
		/// <throws>  IOException if an I/O error occurs </throws>
		void  EncodeBits(byte[] val, int offset, int nbits);
		
		/// <summary>
		/// Encodes nbits bits from the array of bytes start at 
		/// the specified offset from the beginning of the byte array.
        /// That is, the bits are packed into the beginning of the 
		/// specified offset.
		/// 
		/// </summary>
		/// <param name="val">the bytes containing the bits to encode
		/// </param>
		/// <param name="offset">the offset from the beginning of the byte
		/// array to start. For example, an offset of zero indicates no
		/// bytes should be skipped before encoding begins.
		/// </param>
		/// <param name="nbits">the number of bits to encode
		/// </param>
		/// <param name="ident">the identifier used to determine if
		/// tracing is on for this field. This parameter is 
		/// ignored if tracing is not on.
		/// 
		/// </param>
		/// <throws>  Asn1Exception if an encoding error </throws>
		/// <throws>  IOException if an I/O error occurs </throws>
		void  EncodeBits(byte[] val, int offset, int nbits, System.String ident);
		
		/// <summary>
		/// Encodes a set of character string. The version of the
		/// for an unconstrained character string, the version
		/// for constrained character strings without extensions,
		/// and the version for constrained extensible
		/// character strings are different
		/// </summary>
		/// <param name="val">The character string to be encoded, which
		/// can be 1 byte or 2 bytes per character.
		/// </param>
		/// <param name="nchars">The actual number of characters in the val. 
		/// So if val is random 4-character strings, then this value
		/// will always be 4.
		/// </param>
		/// <param name="offset">the offset into the val character string from
		/// which encoding should start. For example, zero means
		/// encoding start with the first character in the string
		/// </param>
		/// <param name="abpc">the number of bits per character as defined in the
		/// constraint
		/// </param>
		/// <param name="ubpc">the number of bits that a character would actually
		/// need.  That is, if val is an IA5 string, then ubpc would be
		/// 7 since IA5 strings only require 7 bits per character.
		/// </param>
		/// <param name="charSet">the PER character set as defined in section 
		/// </param>
		/// <throws>  Asn1Exception if an encoding error </throws>
		/// <throws>  IOException if an I/O error occurs </throws>
		void  EncodeCharString(System.String val, int nchars, int offset, int abpc, int ubpc, Asn1CharSet charSet);
		
		/// <summary>
		/// Encodes a whole number constrained by both upper and lower bounds
		/// </summary>
		/// <param name="adjustedValue">the constrained whole number to be encoded
		/// </param>
		/// <param name="rangeValue">the rangeValue, which is the difference between the
		/// lower bound and upper bound plus one
		/// </param>
		/// <param name="ident">the identifier, which is used to determine if
		/// tracing is on for this field.
		/// 
		/// </param>
		/// <throws>  Asn1Exception if an encoding error </throws>
		/// <throws>  IOException if an I/O error occurs </throws>
		void  EncodeConsWholeNumber(long adjustedValue, long rangeValue, System.String ident);
		
		/// <summary>
		/// Encodes a whole number constrained by both upper and lower bounds
		/// </summary>
		/// <param name="adjustedValue">the constrained whole number to be encoded
		/// 
		/// </param>
        /// <param name="rangeValue">the range, which is the difference between the
        /// upper bound and lower bound plus one         
		/// </param>
		/// <throws>  Asn1Exception if an encoding error </throws>
		/// <throws>  IOException if an I/O error occurs </throws>
		void  EncodeConsWholeNumber(long adjustedValue, long rangeValue);
		
		/// <summary>
		/// Encodes nbits bits from the right most bits in 
		/// val
		/// </summary>
		/// <param name="val">the bits to encode
		/// </param>
		/// <param name="nbits">the number of bits to encode
		/// </param>
		/// <param name="ident">the identifier used to determine if
		/// tracing is on for this field. This parameter is 
		/// ignored if tracing is not on.
		/// 
		/// </param>
		/// <throws>  Asn1Exception if an encoding error </throws>
		/// <throws>  IOException if an I/O error occurs </throws>
		void  EncodeInt(long val, int nbits, System.String ident);
		
		/// <summary>
		/// Encodes nbits bits from the right most bits in 
		/// val
		/// </summary>
		/// <param name="val">the bits to encode
		/// </param>
		/// <param name="nbits">the number of bits to encode
		/// 
		/// </param>
		/// <throws>  Asn1Exception if an encoding error </throws>
		/// <throws>  IOException if an I/O error occurs </throws>
		void  EncodeInt(long val, int nbits);

        /// <summary>
        /// Encodes a possibly negative long integer into nbits bits from the right 
        /// most bits in val.  The integer encoded is formed from the right most nbits. 
        /// That is, if the possibly negative integer is represented by 32 bits (4 bytes), 
        /// and there are more than 32 bits to be encoded, the 32 bits are sign extend 
        /// to the left if needed.
        /// </summary>
        /// <param name="val">the bits to encode</param>
        /// <param name="ident">he identifier used to determine if
        /// tracing is on for this field. This parameter is 
        /// ignored if tracing is not on.</param>
		void  EncodeInt(long val, bool encodeLen, bool signExtend, System.String ident);

        /// <summary>
        /// Encodes a possibly negative long integer into nbits bits from the right 
        /// most bits in val.  The integer encoded is formed from the right most nbits. 
        /// That is, if the possibly negative integer is represented by 32 bits (4 bytes), 
        /// and there are more than 32 bits to be encoded, the 32 bits are sign extend 
        /// to the left if needed.
        /// </summary>
        /// <param name="val">the bits to encode</param>
		void  EncodeInt(long val, bool encodeLen, bool signExtend);
        
        /// <summary>
        /// Encodes the length of a PER field. The size constraint,
        /// which indicates the number of bits that could be used to 
        /// encode the length, should have been set via the 
        /// PerContext.SetMsgSize method.
        /// </summary>
        /// <param name="val">the length </param>
		long EncodeLength(long val);
		
		/// <summary>
		/// Encodes the length of a PER field with the lower and upper 
        /// bounds.  If sizeCount > 0, PUT_INT allowed for the encoding
        /// Otherwise, USE COMMON LENGTH ENCODING FORMAT OR 'LONGER THAN 64K'
		/// </summary>
		/// <param name="val">the length
		/// </param>
		/// <param name="lower">the lower bound used to encode the length
		/// 
		/// </param>
		/// <param name="upper">the upper bound used to encode the length
		/// </param>
		void  EncodeLength(long val, long lower, long upper);
		
		/// <summary>
		/// Encodes the end of message "infinity" constraint for PER encoding.
		/// May include other equivalent approaches that may be developed in 
		/// the future.
		/// </summary>
		/// <param name="val">The length, which is either 16384, 32768, 49152, or 65536.
        /// The updated length, which could be either: 16384, 32768, 49152 or 65536
        /// </param>
		/// <throws>  Asn1Exception if an encoding error </throws>
		/// <throws>  IOException if an I/O error occurs </throws>
		void  EncodeLengthEOM(long val);
		
		/// <summary>
		/// Encodes a set of bytes that represent an octet string
		/// </summary>
		/// <param name="val">The array of bytes to encode
		/// </param>
		/// <param name="offset">the offset into the val array of bytes from
		/// which encoding should start. For example, zero
		/// means start encoding at the first byte in the
		/// octet string.
		/// </param>
		/// <param name="nbytes">Number of bytes to encode
		/// </param>
		/// <throws>  Asn1Exception if an encoding error </throws>
		/// <throws>  IOException if an I/O error occurs </throws>
		void  EncodeOctetString(byte[] val, int offset, int nbytes);
		
		/// <summary>
		/// Encodes the length and the value of the OID
		/// </summary>
		/// <param name="val">The OID represented by an array of integers
		/// </param>
		/// <throws>  Asn1Exception if an encoding error </throws>
		/// <throws>  IOException if an I/O error occurs </throws>
		void  EncodeOIDLengthAndValue(int[] val);
		
		/// <summary>
		/// Encodes the length and the value of the RELATIVE-OID
		/// </summary>
		/// <param name="val">The OID represented by an array of integers
		/// </param>
		/// <throws>  Asn1Exception if an encoding error </throws>
		/// <throws>  IOException if an I/O error occurs </throws>
		void EncodeRelOIDLengthAndValue(int[] val);
		
		/// <summary>
		/// Encodes the open type field
		/// </summary>
		/// <param name="val">The byte array to encode.
		/// </param>
		/// <param name="offset">The offset from which encoding should start.
		/// For example, zero indicates encoding the
		/// open type should start at the first byte
		/// in val.
		/// </param>
		/// <param name="nbytes">The number of byte to encode as an open type
		/// 
		/// </param>
		/// <throws>  Asn1Exception if an encoding error </throws>
		/// <throws>  IOException if an I/O error occurs </throws>
		void  EncodeOpenType(byte[] val, int offset, int nbytes);
		
		
		/// <summary>
		/// Encodes a small length, which is a length between 1 and 64, inclusive. 
		/// The integer, which should be between 0 and 63, is encoded in a six-bit field.
		/// </summary>
		/// <param name="val">The length to encode.
		/// </param>
		void  EncodeSmallLength(int val);
		
		/// <summary>
		/// Encodes a small non-negative whole number.
		/// </summary>
		/// <param name="val">The non-negative number to encode.
		/// </param>
		void  EncodeSmallNonNegWholeNumber(int val);
	}
}
