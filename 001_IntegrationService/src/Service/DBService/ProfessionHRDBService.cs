/*
 * Reads and updates profession records. The DAO works with entities, and the mapper translates to
 * ProfessionHRDTO for reads and back to an entity for updates.
 */
using System;
using IntegrationService.Business.Mapper;
using IntegrationService.DataAccess.DAO;
using IntegrationService.Model.HR;

namespace IntegrationService.Service.DBService
{
    public class ProfessionHRDBService : IService<ProfessionHRDTO>
    {
        private ProfessionDAO _professionDao;
        private ProfessionHRMapper _professionHRMapper;

        /// <summary>
        /// Each instance owns a new ProfessionDAO and mapper, created here rather than injected.
        /// </summary>
        public ProfessionHRDBService()
        {
            _professionDao = new ProfessionDAO();
            _professionHRMapper = new ProfessionHRMapper();
        }

        public ProfessionHRDTO Get(object id)
        {
            var entityDto = _professionDao.Get(id);
            // The id is forwarded untyped to the DAO, and the loaded entity is converted to the
            // DTO.
            return _professionHRMapper.EntityToDto(entityDto);
        }

        public object Insert(ProfessionHRDTO dto)
        {
            throw new NotImplementedException();
        }

        public object Update(ProfessionHRDTO dto)
        {
            var entityDto = _professionHRMapper.DtoToEntity(dto);
            _professionDao.Update(entityDto);
            // The method returns true when the DAO update call returns. Errors from mapping or
            // storage propagate as exceptions.
            return true;
        }

        public object Delete(ProfessionHRDTO dto)
        {
            throw new NotImplementedException();
        }
    }
}
