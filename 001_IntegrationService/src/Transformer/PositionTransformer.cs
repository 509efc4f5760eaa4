/*
 * Maps an HR position DTO to a PersonelTitleTemp. It copies the id, name, company, active flag,
 * explanation and code one-to-one.
 */
using IntegrationService.Model.HR;
using PostSharp.Patterns.Diagnostics;
using SafetyHealthIntegration;

namespace IntegrationService.Transformer
{
    [Log(AttributeExclude = true)]
    public class PositionTransformer : ITransformer<PositionHRDTO, PersonelTitleTemp>
    {
        /// <summary>
        /// This method is the only part of the class PostSharp traces, because the class attribute
        /// excludes the rest.
        /// </summary>
        [Log]
        public PersonelTitleTemp HRToSH(PositionHRDTO sourceDto)
        {
            return new PersonelTitleTemp()
            {
                PersonelTitleId = sourceDto.PersonelTitleId,
                Name = sourceDto.Name,
                CompanyId = sourceDto.CompanyId,
                IsActive = sourceDto.IsActive,
                Explanation = sourceDto.Explanation,
                Code = sourceDto.Code
            };
        }
    }
}
