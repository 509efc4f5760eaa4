/*
 * Converts queue rows to TransformChangeDTO and back by copying same-named properties.
 */
using IntegrationService.DataAccess.Entity;
using IntegrationService.Model;

namespace IntegrationService.Business.Mapper
{
    public class TransformChangeMapper : BaseMapper<TransformChangeEntity, TransformChangeDTO>
    {
    }
}
