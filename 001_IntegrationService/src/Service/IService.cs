using IntegrationService.Model;

namespace IntegrationService.Service
{
    /// <summary>
    /// Manager finds these members by name, so each service has exactly one of each.
    /// </summary>
    public interface IService<TDto> where TDto : IDTO
    {
        TDto Get(object id);
        object Insert(TDto dto);
        object Update(TDto dto);
        object Delete(TDto dto);
    }
}
