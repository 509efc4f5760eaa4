/*
 * Works through the queue of pending changes. GetNext fetches one from the DAO and maps it to
 * TransformChangeDTO, Update writes a processed change back, and Delete removes it by Guid. The
 * DAO decides which row counts as next.
 */
using IntegrationService.Business.Mapper;
using IntegrationService.DAO;
using IntegrationService.Model;
using System;

namespace IntegrationService.Service.DBService
{
   public class TransformChangeService
    {
        TransformChangeDAO _transformChangeDao;
        TransformChangeMapper _transformChangeMapper;

        /// <summary>
        /// Creates its own DAO and mapper per service instance.
        /// </summary>
        public TransformChangeService()
        {
            _transformChangeDao = new TransformChangeDAO();
            _transformChangeMapper = new TransformChangeMapper();
        }

        public TransformChangeDTO GetNext()
        {
            var entityDto = _transformChangeDao.GetNext();
            // The entity the DAO picks is converted before being returned.
            return _transformChangeMapper.EntityToDto(entityDto);
        }
        
        public void Delete(Guid id)
        {
            _transformChangeDao.Delete(id);
        }

        public void Insert(TransformChangeDTO dto)
        {
            throw new NotImplementedException();
        }

        public void Update(TransformChangeDTO dto)
        {
            var entityDto = _transformChangeMapper.DtoToEntity(dto);
            // Maps the DTO to an entity first, so the DAO stores the entity form of the changed
            // fields.
            _transformChangeDao.Update(entityDto);
        }
    }
}
