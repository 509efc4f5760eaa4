/*
 * Carries one department unit record, linked to a company by the string CompanyId. A null ISGGuid
 * is allowed, and IsEHSUnit and IsActive default to false.
 */
using System;

namespace IntegrationService.Model.HR
{
    public class DepartmentUnitHRDTO : IHRDTO
    {
        public string DepartmentUnitId { get; set; }
        public Guid? ISGGuid { get; set; }
        public string CompanyId { get; set; }
        public string Name { get; set; }
        public bool IsEHSUnit { get; set; }
        public string Code { get; set; }
        public bool IsActive { get; set; }
    }
}
