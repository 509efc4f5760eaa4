/*
 * XBRL wrapper around the accounting entries: schema reference, a single context and a list of
 * units. Units are looked up by id through GetUnit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace EDefterLib.DataModel
{
    [Serializable()]
    [ComVisible(false)]
    public class DorlevelXbrl
    {
        public AccountingEntries AccountingEntries { get; set; }


        public string SchemaRefHref { get; set; }

        public string SchemaRefType { get; set; }

        public XbrlContext Context { get; set; }

        public List<XbrlUnit> Units { get; set; }

        /// <summary>
        /// Returns the first unit whose Id matches exactly. If none match, First throws
        /// InvalidOperationException, and a null Units list fails before any matching is done.
        /// </summary>
        public XbrlUnit GetUnit(string id)
        {
            return Units.Where(u => u.Id == id).First();
        }
    }
}
