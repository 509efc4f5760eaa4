using System.Data.Entity;

namespace IntegrationService.DataAccess.DAO
{
    /// <summary>
    /// Reads and writes one entity type by its key, each call in a context of its own.
    /// </summary>
    public class BaseDAO<TEntity> where TEntity : class
    {
        public TEntity Get(object id)
        {
            using (var context = new IntegrationServiceContext())
            {
                return context.Set<TEntity>().Find(id);
            }
        }

        public void Insert(TEntity entity)
        {
            using (var context = new IntegrationServiceContext())
            {
                context.Set<TEntity>().Add(entity);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Writes every mapped column of the entity.
        /// </summary>
        public void Update(TEntity entity)
        {
            using (var context = new IntegrationServiceContext())
            {
                context.Entry(entity).State = EntityState.Modified;
                context.SaveChanges();
            }
        }

        public void Delete(object id)
        {
            using (var context = new IntegrationServiceContext())
            {
                var set = context.Set<TEntity>();
                set.Remove(set.Find(id));
                context.SaveChanges();
            }
        }
    }
}
