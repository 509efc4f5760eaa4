/*
 * Explicit IServiceFactory implementation whose Build returns a new DepartmentSHService, typed
 * against DepartmentTemp, on every call.
 */
using IntegrationService.Service.WSDLService;
using SafetyHealthIntegration;

namespace IntegrationService.Factory.Service
{
    public class DepartmentSHServiceFactory : IServiceFactory<DepartmentSHService, DepartmentTemp>
    {
        DepartmentSHService IServiceFactory<DepartmentSHService, DepartmentTemp>.Build()
        {
            return new DepartmentSHService();
        }
    }
}
