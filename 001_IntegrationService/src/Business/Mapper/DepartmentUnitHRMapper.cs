/*
 * Converts department unit rows to DepartmentUnitHRDTO and back through BaseMapper's same-named
 * property copy.
 */
using IntegrationService.DataAccess.Entity;
using IntegrationService.Model.HR;

namespace IntegrationService.Business.Mapper
{
    public class DepartmentUnitHRMapper : BaseMapper<DepartmentUnitEntity, DepartmentUnitHRDTO>
    {
    }
}
