/*
 * Explicit IServiceFactory implementation: Build returns a new LocationSHService, paired with
 * LocationTemp, every time.
 */
using IntegrationService.Service.WSDLService;
using SafetyHealthIntegration;

namespace IntegrationService.Factory.Service
{
    public class LocationSHServiceFactory : IServiceFactory<LocationSHService, LocationTemp>
    {
        LocationSHService IServiceFactory<LocationSHService, LocationTemp>.Build()
        {
            return new LocationSHService();
        }
    }
}
