/*
 * Build is an explicit IServiceFactory member that returns a new LocationHRDBService, typed for
 * LocationHRDTO, on each call.
 */
using IntegrationService.Model.HR;
using IntegrationService.Service.DBService;

namespace IntegrationService.Factory.Service
{
    public class LocationHRDBServiceFactory : IServiceFactory<LocationHRDBService, LocationHRDTO>
    {
        LocationHRDBService IServiceFactory<LocationHRDBService, LocationHRDTO>.Build()
        {
            return new LocationHRDBService();
        }
    }
}
