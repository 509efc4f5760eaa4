/*
 * Produces a new DepartmentUnitTransformer on every Build call. Because the interface is
 * implemented explicitly, Build can be called only through an ITransformerFactory reference.
 */
using IntegrationService.Model.HR;
using IntegrationService.Transformer;
using SafetyHealthIntegration;

namespace IntegrationService.Factory.Transformer
{
    public class DepartmentUnitTransformerFactory : ITransformerFactory<DepartmentUnitTransformer, DepartmentUnitHRDTO, DepartmentUnitTemp>
    {
        DepartmentUnitTransformer ITransformerFactory<DepartmentUnitTransformer, DepartmentUnitHRDTO, DepartmentUnitTemp>.Build()
        {
            return new DepartmentUnitTransformer();
        }
    }
}
