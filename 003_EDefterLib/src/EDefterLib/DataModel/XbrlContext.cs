/*
 * XBRL context record holding an id, an instant period as text, and an identifier together with
 * its scheme.
 */
using System;
using System.Runtime.InteropServices;

namespace EDefterLib.DataModel
{
    [Serializable()]
    [ComVisible(false)]
    public class XbrlContext
    {
        public string Id { get; set; }

        public string PeriodInstant { get; set; }

        public string IdentifierScheme { get; set; }

        public string Identifier { get; set; }
    }
}
