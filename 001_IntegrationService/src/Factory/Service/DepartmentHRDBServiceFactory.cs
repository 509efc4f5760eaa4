/*
 * Builds DepartmentHRDBService for DepartmentHRDTO; Build is an explicit interface member and
 * creates a fresh instance per call.
 */
using IntegrationService.Model.HR;
using IntegrationService.Service.DBService;

namespace IntegrationService.Factory.Service
{
    public class DepartmentHRDBServiceFactory : IServiceFactory<DepartmentHRDBService, DepartmentHRDTO>
    {
        DepartmentHRDBService IServiceFactory<DepartmentHRDBService, DepartmentHRDTO>.Build()
        {
            return new DepartmentHRDBService();
        }
    }
}
