/*
 * Pairs EmployeeSHService with PersonelTemp; the explicit Build creates a fresh service on each
 * call.
 */
using IntegrationService.Service.WSDLService;
using SafetyHealthIntegration;

namespace IntegrationService.Factory.Service
{
    public class EmployeeSHServiceFactory : IServiceFactory<EmployeeSHService, PersonelTemp>
    {
        EmployeeSHService IServiceFactory<EmployeeSHService, PersonelTemp>.Build()
        {
            return new EmployeeSHService();
        }
    }
}
