using System;

namespace Org.BouncyCastle.Math.EC.Multiplier
{
	/// <summary>Class implementing the WNAF (Window Non-Adjacent Form) multiplication algorithm.</summary>
	internal class WNafMultiplier : ECMultiplier
	{
		public virtual sbyte[] ComputeWnafDigits(sbyte width, BigInteger k)
		{
			/*
			 * 'width' is the width of the window
			 * 
			 * The window width must be at least 2 for values of k other than 0 or 1
			 */
			sbyte[] wnaf = new sbyte[k.BitLength + 1];

			// 2^width as short and BigInteger
			short pow2wB = (short)(1 << width);
			BigInteger pow2wBI = BigInteger.ValueOf(pow2wB);

			int i = 0;
			int length = 0;

			while (k.SignValue > 0)
			{
				if (k.TestBit(0))
				{
					BigInteger remainder = k.Mod(pow2wBI);

					// For odd k the digit is the odd residue mod 2^width, shifted into the range
					// -2^(width-1) to 2^(width-1). E.g. width 3, k=7: 7 becomes -1, k becomes 8,
					// giving digits -1,0,0,1.
					if (remainder.TestBit(width - 1))
						wnaf[i] = (sbyte)(remainder.IntValue - pow2wB);
					else
						wnaf[i] = (sbyte)remainder.IntValue;

					k = k.Subtract(BigInteger.ValueOf(wnaf[i]));
					// Tracks the last nonzero digit so that trailing zero slots are trimmed.
					length = i;
				}
				else
				{
					wnaf[i] = 0;
				}

				k = k.ShiftRight(1);
				i++;
			}

			length++;

			// Reduce the WNAF array to its actual length
			sbyte[] wnafShort = new sbyte[length];
			Array.Copy(wnaf, 0, wnafShort, 0, length);
			return wnafShort;
		}

		public virtual ECPoint Multiply(ECPoint p, BigInteger k, PreCompInfo preCompInfo)
		{
			WNafPreCompInfo wnafPreCompInfo;
			if (preCompInfo != null && preCompInfo is WNafPreCompInfo)
			{
				wnafPreCompInfo = (WNafPreCompInfo)preCompInfo;
			}
			else
			{
				wnafPreCompInfo = new WNafPreCompInfo();
			}

			// the window width used to calculate the pre-computed points
			sbyte width;
			// the number of pre-computed points required for that width
			int reqPreCompLen;

            // The window widens as k grows; the table holds odd multiples p, 3p, 5p, and so on.
            int bits = k.BitLength;
            if (bits < 13)
            {
                width = 2;
                reqPreCompLen = 1;
            }
            else if (bits < 41)
			{
				width = 3;
				reqPreCompLen = 2;
			}
            else if (bits < 121)
			{
				width = 4;
				reqPreCompLen = 4;
			}
            else if (bits < 337)
			{
				width = 5;
				reqPreCompLen = 8;
			}
            else if (bits < 897)
			{
				width = 6;
				reqPreCompLen = 16;
			}
            else if (bits < 2305)
			{
                width = 7;
                reqPreCompLen = 32;
			}
			else
			{
				width = 8;
				reqPreCompLen = 127;
			}

			int pow2 = 1;
			ECPoint[] preCompLeftTable = wnafPreCompInfo.GetPreComp();
			ECPoint preCompRightWNAF = wnafPreCompInfo.GetPreCompRightWNAF();

			// Reuses a table cached by an earlier call and only extends it when it is shorter than
			// needed.
			if (preCompLeftTable != null)
			{
				pow2 = preCompLeftTable.Length;
			}
			else
			{
				preCompLeftTable = new ECPoint[] { p };
			}

			if (preCompRightWNAF == null)
			{
				// 2p is the step between consecutive odd multiples.
				preCompRightWNAF = p.Twice();
			}

			if (pow2 < reqPreCompLen)
			{
				ECPoint[] preCompNew = preCompLeftTable;
				preCompLeftTable = new ECPoint[reqPreCompLen];
				Array.Copy(preCompNew, 0, preCompLeftTable, 0, pow2);

				// Precomputation for left table

				// Compute the left precomputations
				for (int i = pow2; i < reqPreCompLen; i++)
				{
					// Entry i holds (2i+1)p.
					preCompLeftTable[i] = preCompRightWNAF.Add(preCompLeftTable[i - 1]);
				}
			}

			sbyte[] wnaf1 = ComputeWnafDigits(width, k);
			int increment = wnaf1.Length;

			ECPoint q = p.Curve.Infinity;
			for (int i = increment - 1; i >= 0; --i)
			{
				q = q.Twice();
				if (wnaf1[i] != 0)
				{
					if (wnaf1[i] > 0)
					{
						// A digit d uses entry (d-1)/2, which is d·p; a negative digit subtracts
						// the matching entry.
						q = q.Add(preCompLeftTable[(wnaf1[i] - 1) / 2]);
					}
					else
					{
						q = q.Subtract(preCompLeftTable[(-wnaf1[i] - 1) / 2]);
					}
				}
			}

			// Stores the table on p so later multiplications of the same point skip the
			// precomputation.
			wnafPreCompInfo.SetPreComp(preCompLeftTable);
			wnafPreCompInfo.SetPreCompRightWNAF(preCompRightWNAF);
			p.SetWNafPreCompInfo(wnafPreCompInfo);

			return q;
		}
	}
}
