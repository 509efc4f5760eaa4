/*
 * Reads and writes EmployeeEntity rows through BaseDAO, each call in its own context.
 */
using IntegrationService.DataAccess.Entity.HR;

namespace IntegrationService.DataAccess.DAO
{
    public class EmployeeDAO : BaseDAO<EmployeeEntity>
    {
    }
}
