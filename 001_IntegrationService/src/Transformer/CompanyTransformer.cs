/*
 * Converts an HR company DTO into the SH CompanyTemp; Manager.Transform finds it through the
 * entity name "Company".
 */
using IntegrationService.Model.HR;
using SafetyHealthIntegration;

namespace IntegrationService.Transformer
{
    public class CompanyTransformer : ITransformer<CompanyHRDTO, CompanyTemp>
    {
        public CompanyTemp HRToSH(CompanyHRDTO sourceDto)
        {
            // The HR id is used as both CompanyId and Code; for example, id 12 gives "12" for
            // each.
            var targetDto = new CompanyTemp
            {
                CompanyId = sourceDto.CompanyId.ToString(),
                Name = sourceDto.Name,
                Code = sourceDto.CompanyId.ToString(),
                IsActive = sourceDto.IsActive
            };

            return targetDto;
        }
    }
}
