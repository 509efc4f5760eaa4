/*
 * XBRL unit record with an id and its measure. DorlevelXbrl.GetUnit finds a unit by exact match on
 * Id.
 */
using System;
using System.Runtime.InteropServices;

namespace EDefterLib.DataModel
{
    [Serializable()]
    [ComVisible(false)]
    public class XbrlUnit
    {
        public string Id { get; set; }

        public string Measure { get; set; }
    }
}
