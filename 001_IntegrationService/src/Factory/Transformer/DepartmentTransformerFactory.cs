/*
 * Produces a new DepartmentTransformer on each Build. Build is implemented explicitly, so callers
 * must reach it through the ITransformerFactory interface type.
 */
using IntegrationService.Model.HR;
using IntegrationService.Transformer;
using SafetyHealthIntegration;

namespace IntegrationService.Factory.Transformer
{
    public class DepartmentTransformerFactory : ITransformerFactory<DepartmentTransformer, DepartmentHRDTO, DepartmentTemp>
    {
        DepartmentTransformer ITransformerFactory<DepartmentTransformer, DepartmentHRDTO, DepartmentTemp>.Build()
        {
            return new DepartmentTransformer();
        }
    }
}
