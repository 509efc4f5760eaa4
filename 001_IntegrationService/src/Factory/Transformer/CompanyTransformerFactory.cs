/*
 * Build is explicit, so it is reached through ITransformerFactory, for instance by
 * TransformerFactory's constrained call, and it returns a new CompanyTransformer each time.
 */
using IntegrationService.Model.HR;
using IntegrationService.Transformer;
using SafetyHealthIntegration;

namespace IntegrationService.Factory.Transformer
{
    public class CompanyTransformerFactory : ITransformerFactory<CompanyTransformer, CompanyHRDTO, CompanyTemp>
    {
        CompanyTransformer ITransformerFactory<CompanyTransformer, CompanyHRDTO, CompanyTemp>.Build()
        {
            return new CompanyTransformer();
        }
    }
}
