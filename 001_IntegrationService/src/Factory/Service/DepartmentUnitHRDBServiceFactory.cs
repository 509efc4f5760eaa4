/*
 * Creates DepartmentUnitHRDBService instances for DepartmentUnitHRDTO; since Build is implemented
 * explicitly, callers must hold an IServiceFactory reference to call it.
 */
using IntegrationService.Model.HR;
using IntegrationService.Service.DBService;

namespace IntegrationService.Factory.Service
{
    public class DepartmentUnitHRDBServiceFactory : IServiceFactory<DepartmentUnitHRDBService, DepartmentUnitHRDTO>
    {
        DepartmentUnitHRDBService IServiceFactory<DepartmentUnitHRDBService, DepartmentUnitHRDTO>.Build()
        {
            return new DepartmentUnitHRDBService();
        }
    }
}
