/*
 * Stores and reads change history records. Writes map TransformChangeHistoryDTO to an entity and
 * pass it to the DAO, reads map the entity back, and Delete needs only the Guid. The class does
 * not implement IService, so its methods take and return concrete types.
 */
using IntegrationService.Business.Mapper;
using IntegrationService.DAO;
using IntegrationService.Model;
using System;

namespace IntegrationService.Service.DBService
{
    public class TransformChangeHistoryService
    {
        TransformChangeHistoryDAO _transformChangeHistoryDao;
        TransformChangeHistoryMapper _transformChangeHistoryMapper;

        /// <summary>
        /// Creates the DAO and mapper once per service instance.
        /// </summary>
        public TransformChangeHistoryService()
        {
            _transformChangeHistoryDao = new TransformChangeHistoryDAO();
            _transformChangeHistoryMapper = new TransformChangeHistoryMapper();
        }

        public TransformChangeHistoryDTO Get(Guid id)
        {
            var entityDto = _transformChangeHistoryDao.Get(id);
            // Looks the record up by Guid and converts the DAO's entity to the history DTO.
            return _transformChangeHistoryMapper.EntityToDto(entityDto);
        }
        
        public void Insert(TransformChangeHistoryDTO dto)
        {
            var entityDto = _transformChangeHistoryMapper.DtoToEntity(dto);
            // Insert and Update share the same mapping step and differ only in which DAO call
            // stores the entity.
            _transformChangeHistoryDao.Insert(entityDto);
        }

        public void Update(TransformChangeHistoryDTO dto)
        {
            var entityDto = _transformChangeHistoryMapper.DtoToEntity(dto);
            _transformChangeHistoryDao.Update(entityDto);
        }

        public void Delete(Guid id)
        {
            // The DAO receives only the key here, and no mapping is involved.
            _transformChangeHistoryDao.Delete(id);
        }
    }
}
