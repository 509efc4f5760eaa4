/*
 * Reads and updates department unit records through a DAO. A mapper converts between the DAO's
 * entity and DepartmentUnitHRDTO on each read and each write.
 */
using System;
using IntegrationService.Business.Mapper;
using IntegrationService.DataAccess.DAO;
using IntegrationService.Model.HR;

namespace IntegrationService.Service.DBService
{
    public class DepartmentUnitHRDBService : IService<DepartmentUnitHRDTO>
    {
        private DepartmentUnitDAO _departmentunitDao;
        private DepartmentUnitHRMapper _departmentunitHRMapper;

        /// <summary>
        /// Each instance gets its own DepartmentUnitDAO and mapper; nothing is injected.
        /// </summary>
        public DepartmentUnitHRDBService()
        {
            _departmentunitDao = new DepartmentUnitDAO();
            _departmentunitHRMapper = new DepartmentUnitHRMapper();
        }

        public object Delete(DepartmentUnitHRDTO dto)
        {
            throw new NotImplementedException();
        }

        public DepartmentUnitHRDTO Get(object id)
        {
            var entityDto = _departmentunitDao.Get(id);
            // The untyped id is handed to the DAO as is, and the entity it returns is converted to
            // the DTO.
            return _departmentunitHRMapper.EntityToDto(entityDto);
        }

        public object Insert(DepartmentUnitHRDTO dto)
        {
            throw new NotImplementedException();
        }

        public object Update(DepartmentUnitHRDTO dto)
        {
            var entityDto = _departmentunitHRMapper.DtoToEntity(dto);
            _departmentunitDao.Update(entityDto);
            // The method reports true once the update call returns. Exceptions from the mapper or
            // the DAO pass to the caller unchanged.
            return true;
        }
        
    }
}
