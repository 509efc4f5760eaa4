/*
 * Pairs CompanySHService with CompanyTemp; the explicit interface Build creates a new service
 * instance on every call.
 */
using IntegrationService.Service.WSDLService;
using SafetyHealthIntegration;

namespace IntegrationService.Factory.Service
{
    public class CompanySHServiceFactory : IServiceFactory<CompanySHService, CompanyTemp>
    {
        CompanySHService IServiceFactory<CompanySHService, CompanyTemp>.Build()
        {
            return new CompanySHService();
        }
    }
}
