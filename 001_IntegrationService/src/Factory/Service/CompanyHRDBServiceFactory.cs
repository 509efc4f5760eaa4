/*
 * Explicit IServiceFactory implementation: Build, callable only through the interface, returns a
 * new CompanyHRDBService on each call.
 */
using IntegrationService.Model.HR;
using IntegrationService.Service.DBService;

namespace IntegrationService.Factory.Service
{
    public class CompanyHRDBServiceFactory : IServiceFactory<CompanyHRDBService, CompanyHRDTO>
    {
        CompanyHRDBService IServiceFactory<CompanyHRDBService, CompanyHRDTO>.Build()
        {
            return new CompanyHRDBService();
        }
    }
}
