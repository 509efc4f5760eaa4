/*
 * The explicit Build returns a new ProfessionHRDBService for ProfessionHRDTO on each call and is
 * reachable only through the IServiceFactory interface.
 */
using IntegrationService.Model.HR;
using IntegrationService.Service.DBService;

namespace IntegrationService.Factory.Service
{
    public class ProfessionHRDBServiceFactory : IServiceFactory<ProfessionHRDBService, ProfessionHRDTO>
    {
        ProfessionHRDBService IServiceFactory<ProfessionHRDBService, ProfessionHRDTO>.Build()
        {
            return new ProfessionHRDBService();
        }
    }
}
