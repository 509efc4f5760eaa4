/*
 * Builds a service in two steps: it creates a fresh TServiceFactory through the new() constraint,
 * then returns whatever that factory's Build call yields.
 */
using IntegrationService.Model;
using IntegrationService.Service;

namespace IntegrationService.Factory
{
    public class ServiceFactory<TServiceFactory, TService, TDto>
        where TServiceFactory : IServiceFactory<TService, TDto>, new()
        where TService : IService<TDto>
        where TDto : IDTO
    {
        public TService Create()
        {
            return new TServiceFactory().Build();
        }
    }
}
