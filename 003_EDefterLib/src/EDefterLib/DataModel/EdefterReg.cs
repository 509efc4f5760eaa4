/*
 * A named entry under a key that carries both a numeric value and a byte-array value.
 */
using System.Runtime.InteropServices;

namespace EDefterLib.DataModel
{
    [ComVisible(false)]
    public class EdefterReg
    {
        public string RegKey { get; set; }

        public string RegName { get; set; }

        public int RegNumberVal { get; set; }

        public byte[] RegBlobVal { get; set; }
    }
}
