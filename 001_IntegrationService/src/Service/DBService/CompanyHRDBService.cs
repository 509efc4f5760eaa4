/*
 * Reads and updates company records in the database. The DAO works with entity objects, and the
 * mapper converts between those entities and CompanyHRDTO in both directions.
 */
using System;
using IntegrationService.Business.Mapper;
using IntegrationService.DAO;
using IntegrationService.Model.HR;

namespace IntegrationService.Service.DBService
{
    public class CompanyHRDBService : IService<CompanyHRDTO>
    {
        private CompanyDAO _companyDao;
        private CompanyHRMapper _companyHRMapper;

        /// <summary>
        /// Creates its own DAO and mapper; no dependencies are passed in.
        /// </summary>
        public CompanyHRDBService()
        {
            _companyDao = new CompanyDAO();
            _companyHRMapper = new CompanyHRMapper();
        }

        public CompanyHRDTO Get(object id)
        {
            var entityDto = _companyDao.Get(id);
            // The id is passed to the DAO as an untyped object, and whatever the DAO returns goes
            // straight to EntityToDto.
            return _companyHRMapper.EntityToDto(entityDto);
        }

        public object Insert(CompanyHRDTO dto)
        {
            throw new NotImplementedException();
        }

        public object Update(CompanyHRDTO dto)
        {
            var entityDto = _companyHRMapper.DtoToEntity(dto);
            _companyDao.Update(entityDto);
            // Returns true whenever the DAO call returns. A failure in mapping or in the update
            // surfaces as an exception, not as a false result.
            return true;
        }

        public object Delete(CompanyHRDTO dto)
        {
            throw new NotImplementedException();
        }
    }
}
