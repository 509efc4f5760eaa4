using IntegrationService.Model;

namespace IntegrationService.Transformer
{
    /// <summary>
    /// This class has no PostSharp Log attributes, unlike the other transformers, so it is not
    /// traced.
    /// </summary>
    public class TransformChangeHistoryTransformer : ITransformer<TransformChangeDTO, TransformChangeHistoryDTO>
    {
        public TransformChangeHistoryDTO HRToSH(TransformChangeDTO sourceDto)
        {
            // OperationDate is stamped with local machine time at mapping time, not taken from the
            // source. That means two mappings of the same change get different dates. Each history
            // row gets a key of its own.
            return new TransformChangeHistoryDTO()
            {
                Id = System.Guid.NewGuid(),
                SourceFkId = sourceDto.SourceFkId,
                SourceFkName = sourceDto.SourceFkName,
                TargetFkId = sourceDto.TargetFkId,
                TargetFkName = sourceDto.TargetFkName,
                EntityName = sourceDto.EntityName,
                OperationType = sourceDto.OperationType,
                LoadType = sourceDto.LoadType,
                InsertDate = sourceDto.InsertDate,
                OperationDate = System.DateTime.Now,
                SourceTypeId = sourceDto.SourceTypeId,
                TargetTypeId = sourceDto.TargetTypeId,
                ResultCode = sourceDto.ResultCode
            };
        }
    }
}
