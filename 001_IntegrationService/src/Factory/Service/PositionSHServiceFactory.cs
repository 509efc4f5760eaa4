/*
 * Pairs PositionSHService with PersonelTitleTemp; the explicitly implemented Build returns a new
 * instance on every call.
 */
using IntegrationService.Service.WSDLService;
using SafetyHealthIntegration;

namespace IntegrationService.Factory.Service
{
    public class PositionSHServiceFactory : IServiceFactory<PositionSHService, PersonelTitleTemp>
    {
        PositionSHService IServiceFactory<PositionSHService, PersonelTitleTemp>.Build()
        {
            return new PositionSHService();
        }
    }
}
