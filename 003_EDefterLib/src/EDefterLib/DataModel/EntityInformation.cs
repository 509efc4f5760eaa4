/*
 * Company details for the entity block: contact data, address, web site, business description,
 * fiscal year start and end as text, and branch number and description. It nests lists of
 * organization identifiers and accountants.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace EDefterLib.DataModel
{
    [Serializable()]
    [ComVisible(false)]
    public class EntityInformation
    {
        public string PhoneNumberDescription { get; set; }

        public string PhoneNumber { get; set; }

        public string FaxNumber { get; set; }

        public string EmailAddress { get; set; }

        /// <summary>
        /// Each item pairs an identifier with its description, so one entity can hold several
        /// identifiers.
        /// </summary>
        public List<OrganizationalIdentifierInfo> OrganizationalIdentifierInfos { get; set; }

        public string BuildingNumber { get; set; }

        public string AddressStreet { get; set; }

        public string AddressStreet2 { get; set; }

        public string AddressCity { get; set; }

        public string AddressZipOrPostalCode { get; set; }

        public string AddressCountry { get; set; }

        public string WebSiteUrl { get; set; }

        public string BusinessDescription { get; set; }

        public string FiscalYearStart { get; set; }

        public string FiscalYearEnd { get; set; }

        /// <summary>
        /// Accountants attached to this entity, each a full AccountantInformation record.
        /// </summary>
        public List<AccountantInformation> AccountantInformations { get; set; }

        public string BranchNo { get; set; }

        public string BranchDescrption { get; set; }
    }
}
