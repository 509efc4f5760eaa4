/*
 * Bundles the document header, the entity details and the list of journal entry headers into the
 * accounting entries block that DorlevelXbrl carries.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace EDefterLib.DataModel
{
    [Serializable()]
    [ComVisible(false)]
    public class AccountingEntries
    {
        public DocumentInfo DocumentInfo { get; set; }

        public EntityInformation EntityInformation { get; set; }

        public List<EntryHeader> EntryHeaders { get; set; }


    }
}
