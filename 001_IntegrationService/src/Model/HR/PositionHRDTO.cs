/*
 * Carries one position record keyed by PersonelTitleId, the same name EmployeeHRDTO uses to point
 * at a position.
 */
using System;

namespace IntegrationService.Model.HR
{
    public class PositionHRDTO : IHRDTO
    {
        public string PersonelTitleId { get; set; }
        public Guid? ISGGuid { get; set; }
        public string Name { get; set; }
        public string CompanyId { get; set; }
        public bool IsActive { get; set; }
        public string Explanation { get; set; }
        public string Code { get; set; }
        
    }
}
