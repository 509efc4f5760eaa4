/*
 * Creates a new PositionHRDBService per Build call; Build is explicit, so it is callable only
 * through IServiceFactory.
 */
using IntegrationService.Model.HR;
using IntegrationService.Service.DBService;

namespace IntegrationService.Factory.Service
{
    public class PositionHRDBServiceFactory : IServiceFactory<PositionHRDBService, PositionHRDTO>
    {
        PositionHRDBService IServiceFactory<PositionHRDBService, PositionHRDTO>.Build()
        {
            return new PositionHRDBService();
        }
    }
}
