/*
 * Turns an HR profession DTO into a PersonelJobTemp. Only the job id, name and active flag are
 * carried over.
 */
using IntegrationService.Model.HR;
using PostSharp.Patterns.Diagnostics;
using SafetyHealthIntegration;

namespace IntegrationService.Transformer
{
    [Log(AttributeExclude = true)]
    public class ProfessionTransformer : ITransformer<ProfessionHRDTO, PersonelJobTemp>
    {
        /// <summary>
        /// PostSharp logging stays excluded at class level and applies only to this method.
        /// </summary>
        [Log]
        public PersonelJobTemp HRToSH(ProfessionHRDTO sourceDto)
        {
            return new PersonelJobTemp()
            {
                PersonelJobId = sourceDto.PersonelJobId,
                Name = sourceDto.Name,
                IsActive = sourceDto.IsActive
            };
        }
    }
}
