/*
 * Converts department rows to DepartmentHRDTO and back through BaseMapper's same-named property
 * copy.
 */
using IntegrationService.DataAccess.Entity;
using IntegrationService.Model.HR;

namespace IntegrationService.Business.Mapper
{
    public class DepartmentHRMapper : BaseMapper<DepartmentEntity, DepartmentHRDTO>
    {
    }
}
