/*
 * Writes and reads history rows through BaseDAO, each call in its own context.
 */
using IntegrationService.DataAccess.DAO;
using IntegrationService.DataAccess.Entity;

namespace IntegrationService.DAO
{
    public class TransformChangeHistoryDAO : BaseDAO<TransformChangeHistoryEntity>
    {
    }
}
