/*
 * Carries one profession record keyed by PersonelJobId, the name EmployeeHRDTO uses for its job
 * reference.
 */
using System;

namespace IntegrationService.Model.HR
{
    public class ProfessionHRDTO : IHRDTO
    {
        public string PersonelJobId { get; set; }
        public Guid? ISGGuid { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
    }
}
