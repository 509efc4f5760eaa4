/*
 * Holds one accountant's name, street address, phone, fax, e-mail and engagement description as
 * plain strings. EntityInformation keeps a list of these, so they serialize together with the
 * entity block.
 */
using System;
using System.Runtime.InteropServices;

namespace EDefterLib.DataModel
{
    [Serializable()]
    [ComVisible(false)]
    public class AccountantInformation
    {
        public string AccountantName { get; set; }

        public string BuildingNumber { get; set; }

        public string AddressStreet { get; set; }

        public string AddressStreet2 { get; set; }

        public string AddressCity { get; set; }

        public string AddressZipOrPostalCode { get; set; }

        public string AddressCountry { get; set; }

        public string EngagementTypeDescription { get; set; }

        public string PhoneNumberDescription { get; set; }

        public string PhoneNumber { get; set; }

        public string FaxNumber { get; set; }

        public string EmailAddress { get; set; }
    }
}
