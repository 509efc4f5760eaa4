/*
 * Carries one company record. ISGGuid is nullable, so a company without that identifier still
 * fits, and both flags read false when unset.
 */
using System;

namespace IntegrationService.Model.HR
{
    public class CompanyHRDTO : IHRDTO
    {
        public string CompanyId { get; set; }
        public Guid? ISGGuid { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public bool IsActive { get; set; }
        public bool IsPHSU { get; set; }
    }
}
