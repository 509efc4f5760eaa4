/*
 * Gives UTC tick values that strictly increase across threads. Each read takes the larger of the
 * current ticks and the last value plus one, then publishes it with a compare-exchange, retrying
 * if another thread changed it first. Two reads within the same tick therefore return t and t+1.
 */
using System;
using System.Threading;

namespace EDefterLib.utils
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class HiResDateTime
    {
        private static long lastTimeStamp = DateTime.UtcNow.Ticks;
        public static long UtcNowTicks
        {
            get
            {
                long original, newValue;
                do
                {
                    original = lastTimeStamp;
                    var now = DateTime.UtcNow;
                    newValue = Math.Max(now.Ticks, original + 1);
                } while (Interlocked.CompareExchange(ref lastTimeStamp, newValue, original) != original);

                return newValue;
            }
        }
    }
}
