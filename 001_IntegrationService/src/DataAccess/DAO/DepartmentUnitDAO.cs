/*
 * Reads and writes department unit rows through BaseDAO, each call in its own context.
 */
using IntegrationService.DataAccess.Entity;

namespace IntegrationService.DataAccess.DAO
{
    public class DepartmentUnitDAO : BaseDAO<DepartmentUnitEntity>
    {
    }
}
