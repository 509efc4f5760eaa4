/*
 * Creates a new ProfessionTransformer linking ProfessionHRDTO to PersonelJobTemp on every Build.
 * The explicit interface implementation makes Build invisible on the concrete class type.
 */
using IntegrationService.Model.HR;
using IntegrationService.Transformer;
using SafetyHealthIntegration;

namespace IntegrationService.Factory.Transformer
{
    public class ProfessionTransformerFactory : ITransformerFactory<ProfessionTransformer, ProfessionHRDTO, PersonelJobTemp>
    {
        ProfessionTransformer ITransformerFactory<ProfessionTransformer, ProfessionHRDTO, PersonelJobTemp>.Build()
        {
            return new ProfessionTransformer();
        }
    }
}
