/*
 * Builds the service that reads and writes one DTO type.
 */
using IntegrationService.Model;
using IntegrationService.Service;

namespace IntegrationService.Factory
{
    public interface IServiceFactory<TService, TDto>
        where TService : IService<TDto>
        where TDto : IDTO
    {
        TService Build();
    }
}
