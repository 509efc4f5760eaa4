/*
 * Empty abstract base; among the entities shown, only EmployeeEntity derives from it.
 */
namespace IntegrationService.DAO.Entity
{
    public abstract class NEntity { }
}
