/*
 * Maps an HR department-unit DTO onto the SafetyHealthIntegration DepartmentUnitTemp. It copies
 * six same-named fields straight across, with no conversion.
 */
using IntegrationService.Model.HR;
using PostSharp.Patterns.Diagnostics;
using SafetyHealthIntegration;

namespace IntegrationService.Transformer
{
    [Log(AttributeExclude = true)]
    public class DepartmentUnitTransformer : ITransformer<DepartmentUnitHRDTO, DepartmentUnitTemp>
    {
        /// <summary>
        /// The class-level Log exclusion keeps PostSharp's multicast logging off this type; this
        /// attribute turns tracing back on for the mapping method alone.
        /// </summary>
        [Log]
        public DepartmentUnitTemp HRToSH(DepartmentUnitHRDTO sourceDto)
        {
            return new DepartmentUnitTemp()
            {
                DepartmentUnitId = sourceDto.DepartmentUnitId,
                CompanyId = sourceDto.CompanyId,
                Name = sourceDto.Name,
                IsEHSUnit = sourceDto.IsEHSUnit,
                Code = sourceDto.Code,
                IsActive = sourceDto.IsActive
            };
        }
    }
}
