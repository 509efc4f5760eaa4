using System.Reflection;

namespace IntegrationService.Business.Mapper
{
    /// <summary>
    /// Copies the properties of the same name between an entity and its DTO; the two sides of each
    /// mapper carry the same property names.
    /// </summary>
    public class BaseMapper<TEntity, TDto>
        where TEntity : class, new()
        where TDto : class, new()
    {
        public TDto EntityToDto(TEntity entity)
        {
            return Copy<TEntity, TDto>(entity);
        }

        public TEntity DtoToEntity(TDto dto)
        {
            return Copy<TDto, TEntity>(dto);
        }

        private static TTarget Copy<TSource, TTarget>(TSource source) where TTarget : class, new()
        {
            if (source == null) return null;

            var target = new TTarget();
            foreach (PropertyInfo targetProperty in typeof(TTarget).GetProperties())
            {
                targetProperty.SetValue(target, typeof(TSource).GetProperty(targetProperty.Name).GetValue(source, null), null);
            }
            return target;
        }
    }
}
