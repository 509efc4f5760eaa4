/*
 * Joins byte arrays in order and computes a content-based hash for a byte array, with null hashing
 * to 0.
 */
using System;

namespace tr.gov.tubitak.uekae.esya.api.common.util
{
	/// <summary>
	/// Utility methods for working with byte arrays
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class UtilBytes
	{
		public static byte[] concatAll(byte[] first, params byte[][] rest)
		{
			// Sizes the result from all inputs: first [1,2] with rest [3] and [4,5] gives 5 bytes.
			int totalLength = first.Length;
			foreach (byte[] array in rest)
			{
				totalLength += array.Length;
			}
			byte[] result = new byte[totalLength];
			Array.Copy(first, 0, result, 0, Math.Min(first.Length, totalLength));
			int offset = first.Length;
			foreach (byte[] array in rest)
			{
				Array.Copy(array, 0, result, offset, array.Length);
				offset += array.Length;
			}
			return result;
		}

		/// <summary>
		/// Returns a hash code for {@code bytes}.
		/// </summary>
		public static int getHashCode(byte[] aBytes)
		{
			if (aBytes == null)
			{
				return 0;
			}

			int tmp;
			int result;
			tmp = aBytes.Length;
			// Seeded with length + 1 and walked from the last byte to the first. For example, {7}
			// gives 2, then (257*2) ^ 7 = 517.
			result = tmp + 1;
			while (--tmp >= 0)
			{
				result = (257*result) ^ aBytes[tmp];
			}

			return result;
		}
	}
}
