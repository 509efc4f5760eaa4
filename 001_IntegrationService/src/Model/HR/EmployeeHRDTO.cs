/*
 * Carries one employee record. Department, unit, job and title are each held as a string id plus a
 * name, so a reader gets the label without a lookup. Company and location are held by id only. All
 * three dates are nullable, so an unknown birth, recruitment or release date stays null instead of
 * DateTime.MinValue.
 */
using System;

namespace IntegrationService.Model.HR
{
    public class EmployeeHRDTO : IHRDTO
    {
        public string PersonelId { get; set; }
        public Guid? ISGGuid { get; set; }
        public string CompanyId { get; set; }
        public string LocationId { get; set; }
        public string SsLocationId { get; set; }
        public string Name { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string IdentityNo { get; set; }
        public string RegistryNo { get; set; }
        public string Code { get; set; }
        public string DepartmentId { get; set; }
        public string DepartmentName { get; set; }
        public string DepartmentUnitId { get; set; }
        public string DepartmentUnitName { get; set; }
        /// <summary>
        /// ProfessionHRDTO uses this same property name as its key. PersonelTitleId below likewise
        /// matches the key of PositionHRDTO.
        /// </summary>
        public string PersonelJobId { get; set; }
        public string PersonelJobName { get; set; }
        public string PersonelTitleId { get; set; }
        public string PersonelTitleName { get; set; }
        public DateTime? BirthDate { get; set; }
        public string BirthPlace { get; set; }
        public string Sex { get; set; }
        public string CivilStatus { get; set; }
        public string BloodGroup { get; set; }
        public string EducationStatus { get; set; }
        public DateTime? RecruitmentDate { get; set; }
        public DateTime? ReleaseDate { get; set; }
        public string MobilePhone { get; set; }
        public string OfficePhone { get; set; }
        public string HomePhone { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }
        public string PersonalEmail { get; set; }
        /// <summary>
        /// This is a plain bool, so a record built without setting it reads as inactive.
        /// </summary>
        public bool IsActive { get; set; }
    }
}
