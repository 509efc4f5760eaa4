/*
 * Creates a new PositionTransformer, which pairs PositionHRDTO with PersonelTitleTemp. Build is
 * explicitly implemented and can be reached only through the ITransformerFactory interface.
 */
using IntegrationService.Model.HR;
using IntegrationService.Transformer;
using SafetyHealthIntegration;

namespace IntegrationService.Factory.Transformer
{
    public class PositionTransformerFactory : ITransformerFactory<PositionTransformer, PositionHRDTO, PersonelTitleTemp>
    {
        PositionTransformer ITransformerFactory<PositionTransformer, PositionHRDTO, PersonelTitleTemp>.Build()
        {
            return new PositionTransformer();
        }
    }
}
