/*
 * Create constructs TTransformerFactory through its new() constraint on every call and returns
 * that factory's Build result. The interface constraint lets Build be called even when it is
 * implemented explicitly.
 */
using IntegrationService.Model;
using IntegrationService.Transformer;

namespace IntegrationService.Factory.Transformer
{
    public class TransformerFactory<TTransformerFactory, TTransformer, TSourceDto, TTargetDto>
           where TTransformerFactory : ITransformerFactory<TTransformer, TSourceDto, TTargetDto>, new()
           where TTransformer : ITransformer<TSourceDto, TTargetDto>
           where TSourceDto : IDTO
           where TTargetDto : IDTO
    {
        public TTransformer Create()
        {
            return new TTransformerFactory().Build();
        }
    }
}
