/*
 * Builds a PersonelTemp for the safety-and-health service from an HR employee DTO. Most fields
 * copy across under the same name. The three date fields go through DateUtils.ConvertToDateString
 * because the target holds them as strings. The three phone fields are renamed with a No suffix. A
 * null sourceDto throws a NullReferenceException on the first property read.
 */
using PostSharp.Patterns.Diagnostics;
using IntegrationService.Model.HR;
using SafetyHealthIntegration;
using IntegrationService.Util;

namespace IntegrationService.Transformer
{
    [Log(AttributeExclude = true)]
    public class EmployeeTransformer : ITransformer<EmployeeHRDTO, PersonelTemp>
    {
        /// <summary>
        /// PostSharp tracing is excluded for the class by its attribute and switched back on here,
        /// so only this method's calls are logged.
        /// </summary>
        [Log]
        public PersonelTemp HRToSH(EmployeeHRDTO sourceDto)
        {
            // BirthDate, RecruitmentDate and ReleaseDate are the only converted values; their
            // string format comes entirely from DateUtils. The phone fields MobilePhone,
            // OfficePhone and HomePhone land in MobilePhoneNo, OfficePhoneNo and HomePhoneNo.
            return new PersonelTemp()
            {
                PersonelId = sourceDto.PersonelId,
                CompanyId = sourceDto.CompanyId,
                LocationId = sourceDto.LocationId,
                SsLocationId = sourceDto.SsLocationId,
                Name = sourceDto.Name,
                MiddleName = sourceDto.MiddleName,
                LastName = sourceDto.LastName,
                IdentityNo = sourceDto.IdentityNo,
                RegistryNo = sourceDto.RegistryNo,
                Code = sourceDto.Code,
                DepartmentId = sourceDto.DepartmentId,
                DepartmentName = sourceDto.DepartmentName,
                DepartmentUnitId = sourceDto.DepartmentUnitId,
                DepartmentUnitName = sourceDto.DepartmentUnitName,
                PersonelJobId = sourceDto.PersonelJobId,
                PersonelJobName = sourceDto.PersonelJobName,
                PersonelTitleId = sourceDto.PersonelTitleId,
                PersonelTitleName = sourceDto.PersonelTitleName,
                BirthDate = DateUtils.ConvertToDateString(sourceDto.BirthDate),
                BirthPlace = sourceDto.BirthPlace,
                Sex = sourceDto.Sex,
                CivilStatus = sourceDto.CivilStatus,
                BloodGroup = sourceDto.BloodGroup,
                EducationStatus = sourceDto.EducationStatus,
                RecruitmentDate = DateUtils.ConvertToDateString(sourceDto.RecruitmentDate),
                ReleaseDate = DateUtils.ConvertToDateString(sourceDto.ReleaseDate),
                MobilePhoneNo = sourceDto.MobilePhone,
                OfficePhoneNo = sourceDto.OfficePhone,
                HomePhoneNo = sourceDto.HomePhone,
                Email = sourceDto.Email,
                Address = sourceDto.Address,
                PersonalEmail = sourceDto.PersonalEmail,
                IsActive = sourceDto.IsActive
            };
        }
    }
}
