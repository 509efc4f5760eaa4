/*
 * Creates a new LocationTransformer for the LocationHRDTO to LocationTemp pairing. As an explicit
 * interface member, Build is hidden unless the object is typed as ITransformerFactory.
 */
using IntegrationService.Model.HR;
using IntegrationService.Transformer;
using SafetyHealthIntegration;

namespace IntegrationService.Factory.Transformer
{
    public  class LocationTransformerFactory : ITransformerFactory<LocationTransformer, LocationHRDTO, LocationTemp>
    {
        LocationTransformer ITransformerFactory<LocationTransformer, LocationHRDTO, LocationTemp>.Build()
        {
            return new LocationTransformer();
        }
    }
}
