/*
 * Converts one record from its HR form into its SH form.
 */
using IntegrationService.Model;

namespace IntegrationService.Transformer
{
    public interface ITransformer<TSourceDto, TTargetDto>
        where TSourceDto : IDTO
        where TTargetDto : IDTO
    {
        TTargetDto HRToSH(TSourceDto sourceDto);
    }
}
