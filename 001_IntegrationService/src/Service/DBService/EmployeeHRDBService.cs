/*
 * Reads and updates employee records. Each read maps the DAO's entity to EmployeeHRDTO, and each
 * write maps the DTO back to an entity before the DAO stores it.
 */
using System;
using IntegrationService.Business.Mapper;
using IntegrationService.DataAccess.DAO;
using IntegrationService.Model.HR;

namespace IntegrationService.Service.DBService
{
    public class EmployeeHRDBService : IService<EmployeeHRDTO>
    {
        private EmployeeDAO _employeeDao;
        private EmployeeHRMapper _employeeHRMapper;

        /// <summary>
        /// Constructs its own EmployeeDAO and mapper per instance, with no injected dependencies.
        /// </summary>
        public EmployeeHRDBService()
        {
            _employeeDao = new EmployeeDAO();
            _employeeHRMapper = new EmployeeHRMapper();
        }

        public object Delete(EmployeeHRDTO dto)
        {
            throw new NotImplementedException();
        }

        public EmployeeHRDTO Get(object id)
        {
            // The id passes through untyped to the DAO, and the mapper converts the loaded entity.
            var entityDto = _employeeDao.Get(id);
            return _employeeHRMapper.EntityToDto(entityDto);
        }

        public object Insert(EmployeeHRDTO dto)
        {
            throw new NotImplementedException();
        }

        public object Update(EmployeeHRDTO dto)
        {
            var entityDto = _employeeHRMapper.DtoToEntity(dto);
            _employeeDao.Update(entityDto);
            // The constant true signals only that the DAO update returned. A failure shows up as a
            // thrown exception.
            return true;
        }
    }
}
