/*
 * Hands out a fresh EmployeeTransformer that pairs EmployeeHRDTO with PersonelTemp. Build is an
 * explicit interface member, so call it through ITransformerFactory.
 */
using IntegrationService.Model.HR;
using IntegrationService.Transformer;
using SafetyHealthIntegration;

namespace IntegrationService.Factory.Transformer
{
    public class EmployeeTransformerFactory : ITransformerFactory<EmployeeTransformer, EmployeeHRDTO, PersonelTemp>
    {
        EmployeeTransformer ITransformerFactory<EmployeeTransformer, EmployeeHRDTO, PersonelTemp>.Build()
        {
            return new EmployeeTransformer();
        }
    }
}
