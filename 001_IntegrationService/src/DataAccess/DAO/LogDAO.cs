/*
 * Reads and writes LogEntity rows through BaseDAO, each call in its own context.
 */
using IntegrationService.DataAccess.Entity;

namespace IntegrationService.DataAccess.DAO
{
    public class LogDAO : BaseDAO<LogEntity>
    {
    }
}
