using IntegrationService.DataAccess;
using IntegrationService.DataAccess.DAO;
using IntegrationService.DataAccess.Entity;
using System.Linq;

namespace IntegrationService.DAO
{
    public class TransformChangeDAO : BaseDAO<TransformChangeEntity>
    {
        /// <summary>
        /// The oldest change not yet read (no ResultCode). On an empty queue First throws
        /// "Sequence contains no elements", which Manager.Manage passes over.
        /// </summary>
        public TransformChangeEntity GetNext()
        {
            using (var context = new IntegrationServiceContext())
            {
                return context.Set<TransformChangeEntity>()
                    .Where(t => t.ResultCode == null)
                    .OrderBy(t => t.InsertDate)
                    .First();
            }
        }
    }
}
