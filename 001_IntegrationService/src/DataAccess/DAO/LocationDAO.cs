/*
 * Reads and writes location rows through BaseDAO, each call in its own context.
 */
using IntegrationService.DataAccess.Entity;

namespace IntegrationService.DataAccess.DAO
{
    public class LocationDAO : BaseDAO<LocationEntity>
    {
    }
}
