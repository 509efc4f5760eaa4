/*
 * Converts an HR department DTO into the SH DepartmentTemp; Manager.Transform finds it through the
 * entity name "Department".
 */
using IntegrationService.Model.HR;
using SafetyHealthIntegration;

namespace IntegrationService.Transformer
{
    public class DepartmentTransformer : ITransformer<DepartmentHRDTO, DepartmentTemp>
    {
        public DepartmentTemp HRToSH(DepartmentHRDTO sourceDto)
        {
            // Unlike the company mapping, every field is copied as it is, with no string
            // conversion, and Code comes from the source.
            var targetDto = new DepartmentTemp
            {
                DepartmentId = sourceDto.DepartmentId,
                CompanyId = sourceDto.CompanyId,
                Name = sourceDto.Name,
                IsEHSDepartment = sourceDto.IsEHSDepartment,
                Code = sourceDto.Code,
                IsActive = sourceDto.IsActive
            };

            return targetDto;
        }
    }
}
