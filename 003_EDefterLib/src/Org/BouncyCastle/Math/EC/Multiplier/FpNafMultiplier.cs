/*
 * Multiplies point p by k by doubling through the bits of 3k and k, adding p or its negation
 * wherever the two bits differ.
 */
using System;

namespace Org.BouncyCastle.Math.EC.Multiplier
{
	internal class FpNafMultiplier : ECMultiplier
	{
		public virtual ECPoint Multiply(ECPoint p, BigInteger k, PreCompInfo ignored)
		{
			BigInteger k2 = k, k3 = k2.Multiply(BigInteger.Three);

			ECPoint neg = p.Negate();
			ECPoint R = p;

			for (int i = k3.BitLength - 2; i > 0; --i)
			{
				R = R.Twice();

				bool k3Bit = k3.TestBit(i);
				bool k2Bit = k2.TestBit(i);

				if (k3Bit != k2Bit)
				{
					R = R.Add(k3Bit ? p : neg);
				}
			}

			return R;
		}
	}
}
