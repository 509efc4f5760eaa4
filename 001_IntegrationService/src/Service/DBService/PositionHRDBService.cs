/*
 * Reads and updates position records. The DAO deals in entities, and a mapper converts them to
 * PositionHRDTO when reading and back again when updating.
 */
using System;
using IntegrationService.Business.Mapper;
using IntegrationService.DataAccess.DAO;
using IntegrationService.Model.HR;

namespace IntegrationService.Service.DBService
{
    public class PositionHRDBService : IService<PositionHRDTO>
    {
        private PositionDAO _positionDao;
        private PositionHRMapper _positionHRMapper;

        /// <summary>
        /// Builds its own PositionDAO and mapper; none are supplied from outside.
        /// </summary>
        public PositionHRDBService()
        {
            _positionDao = new PositionDAO();
            _positionHRMapper = new PositionHRMapper();
        }

        public object Delete(PositionHRDTO dto)
        {
            throw new NotImplementedException();
        }

        public PositionHRDTO Get(object id)
        {
            var entityDto = _positionDao.Get(id);
            // The untyped id goes to the DAO unchanged, and the entity it loads is mapped to the
            // DTO.
            return _positionHRMapper.EntityToDto(entityDto);
        }

        public object Insert(PositionHRDTO dto)
        {
            throw new NotImplementedException();
        }

        public object Update(PositionHRDTO dto)
        {
            var entityDto = _positionHRMapper.DtoToEntity(dto);
            _positionDao.Update(entityDto);
            // Only true is ever returned, once the DAO update returns. Any failure arrives as an
            // exception instead.
            return true;
        }
        
    }
}
