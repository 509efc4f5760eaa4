/*
 * The explicitly implemented Build returns a new EmployeeHRDBService per call, typed for
 * EmployeeHRDTO and reachable only through the interface.
 */
using IntegrationService.Model.HR;
using IntegrationService.Service.DBService;

namespace IntegrationService.Factory.Service
{
    public class EmployeeHRDBServiceFactory : IServiceFactory<EmployeeHRDBService, EmployeeHRDTO>
    {
        EmployeeHRDBService IServiceFactory<EmployeeHRDBService, EmployeeHRDTO>.Build()
        {
            return new EmployeeHRDBService();
        }
    }
}
