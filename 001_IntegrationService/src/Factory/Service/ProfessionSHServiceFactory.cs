/*
 * Pairs ProfessionSHService with PersonelJobTemp; Build, implemented explicitly, creates a fresh
 * service on each call.
 */
using IntegrationService.Service.WSDLService;
using SafetyHealthIntegration;

namespace IntegrationService.Factory.Service
{
    public class ProfessionSHServiceFactory : IServiceFactory<ProfessionSHService, PersonelJobTemp>
    {
        ProfessionSHService IServiceFactory<ProfessionSHService, PersonelJobTemp>.Build()
        {
            return new ProfessionSHService();
        }
    }
}
