/*
 * Reads and updates location records. The DAO handles entities, and a mapper translates them to
 * and from LocationHRDTO on both the read path and the write path.
 */
using System;
using IntegrationService.Business.Mapper;
using IntegrationService.DataAccess.DAO;
using IntegrationService.Model.HR;

namespace IntegrationService.Service.DBService
{
    public class LocationHRDBService : IService<LocationHRDTO>
    {
        private LocationDAO _locationDao;
        private LocationHRMapper _locationHRMapper;

        /// <summary>
        /// Each service instance creates its own LocationDAO and mapper.
        /// </summary>
        public LocationHRDBService()
        {
            _locationDao = new LocationDAO();
            _locationHRMapper = new LocationHRMapper();
        }

        public LocationHRDTO Get(object id)
        {
            var entityDto = _locationDao.Get(id);
            // The object id is passed straight to the DAO, and the returned entity is converted by
            // EntityToDto.
            return _locationHRMapper.EntityToDto(entityDto);
        }

        public object Update(LocationHRDTO dto)
        {
            var entityDto = _locationHRMapper.DtoToEntity(dto);
            _locationDao.Update(entityDto);
            // The method returns true whenever the update call completes. Mapping or database
            // failures propagate as exceptions.
            return true;
        }

        public object Insert(LocationHRDTO dto)
        {
            throw new NotImplementedException();
        }

        public object Delete(LocationHRDTO dto)
        {
            throw new NotImplementedException();
        }
    }
}
