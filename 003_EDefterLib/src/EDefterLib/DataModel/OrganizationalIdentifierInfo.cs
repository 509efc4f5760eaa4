/*
 * Pairs an organization identifier with its description, one entry in EntityInformation's
 * identifier list.
 */
using System.Runtime.InteropServices;

namespace EDefterLib.DataModel
{
    [ComVisible(false)]
    public class OrganizationalIdentifierInfo
    {
        public string OrganizationIdentifier { get; set; }

        public string OrganizationDescription { get; set; }
    }
}
