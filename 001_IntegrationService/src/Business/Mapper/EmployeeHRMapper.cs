/*
 * Converts EmployeeEntity from the HR entity namespace to EmployeeHRDTO and back by property name.
 */
using IntegrationService.DataAccess.Entity.HR;
using IntegrationService.Model.HR;

namespace IntegrationService.Business.Mapper
{
    public class EmployeeHRMapper : BaseMapper<EmployeeEntity, EmployeeHRDTO>
    {
    }
}
