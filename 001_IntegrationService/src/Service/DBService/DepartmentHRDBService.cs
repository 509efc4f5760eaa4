/*
 * Reads and updates department records. Get runs the DAO result through EntityToDto, and Update
 * runs the DTO through DtoToEntity before the DAO writes it.
 */
using System;
using IntegrationService.Business.Mapper;
using IntegrationService.DataAccess.DAO;
using IntegrationService.Model.HR;

namespace IntegrationService.Service.DBService
{
    public class DepartmentHRDBService : IService<DepartmentHRDTO>
    {
        private DepartmentDAO _departmentDao;
        private DepartmentHRMapper _departmentHRMapper;

        /// <summary>
        /// Each instance creates its own DepartmentDAO and mapper at construction.
        /// </summary>
        public DepartmentHRDBService()
        {
            _departmentDao = new DepartmentDAO();
            _departmentHRMapper = new DepartmentHRMapper();
        }

        public object Delete(DepartmentHRDTO dto)
        {
            throw new NotImplementedException();
        }

        public DepartmentHRDTO Get(object id)
        {
            var entityDto = _departmentDao.Get(id);
            // The object id goes to the DAO unchanged, so its expected type is whatever
            // DepartmentDAO.Get accepts.
            return _departmentHRMapper.EntityToDto(entityDto);
        }

        public object Insert(DepartmentHRDTO dto)
        {
            throw new NotImplementedException();
        }

        public object Update(DepartmentHRDTO dto)
        {
            var entityDto = _departmentHRMapper.DtoToEntity(dto);
            _departmentDao.Update(entityDto);
            // The true result means only that mapping and the DAO update returned. Any error
            // propagates as an exception.
            return true;
        }
    }
}
