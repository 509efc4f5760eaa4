/*
 * Converts history rows to TransformChangeHistoryDTO and back by copying same-named properties.
 */
using IntegrationService.DataAccess.Entity;
using IntegrationService.Model;

namespace IntegrationService.Business.Mapper
{
    public class TransformChangeHistoryMapper : BaseMapper<TransformChangeHistoryEntity, TransformChangeHistoryDTO>
    {
    }
}
