/*
 * Build, an explicit IServiceFactory member, returns a new DepartmentUnitSHService for
 * DepartmentUnitTemp each time it is called.
 */
using IntegrationService.Service.WSDLService;
using SafetyHealthIntegration;

namespace IntegrationService.Factory.Service
{
    public class DepartmentUnitSHServiceFactory : IServiceFactory<DepartmentUnitSHService, DepartmentUnitTemp>
    {
        DepartmentUnitSHService IServiceFactory<DepartmentUnitSHService, DepartmentUnitTemp>.Build()
        {
            return new DepartmentUnitSHService();
        }
    }
}
