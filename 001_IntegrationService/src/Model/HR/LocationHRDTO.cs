/*
 * Carries one location record with its company link, contact details and tax details. CompanyName
 * sits beside CompanyId, so the company can be shown without a lookup.
 */
using System;

namespace IntegrationService.Model.HR
{
    public class LocationHRDTO : IHRDTO
    {
        public string LocationId { get; set; }
        public Guid? ISGGuid { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string CompanyId { get; set; }

        public string CompanyName { get; set; }

        /// <summary>
        /// This is a non-nullable int, so an unset danger class reads as 0 rather than null.
        /// </summary>
        public int DangerClass { get; set; }
        public bool IsSubContructor { get; set; }
        public bool IsActive { get; set; }
        public string Code { get; set; }
        public string WebSite { get; set; }


        public string Telephone { get; set; }
        public string Fax { get; set; }
        public string TaxOffice { get; set; }

        public string SocialSecurityNumber { get; set; }

        public string Address { get; set; }

        public string TaxNumber { get; set; }

        public string MailAddress { get; set; }
    }
}
