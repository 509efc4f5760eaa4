/*
 * Builds the transformer for one source and target DTO pair; the constraints keep the three types
 * consistent.
 */
using IntegrationService.Model;
using IntegrationService.Transformer;

namespace IntegrationService.Factory.Transformer
{
    public interface ITransformerFactory<TTransformer, TSourceDto, TTargetDto>
        where TTransformer : ITransformer<TSourceDto, TTargetDto>
        where TSourceDto : IDTO
        where TTargetDto : IDTO
    {
        TTransformer Build();
    }
}
