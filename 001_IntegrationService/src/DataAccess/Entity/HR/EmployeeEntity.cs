/*
 * Maps rows of the IS_OZLUK table onto EmployeeEntity, keyed by the string PERSONELID column.
 * Besides the person's own data, each row carries the ids of its company, location, department,
 * unit, job and title. Department, unit, job and title are each paired with a name column, so a
 * reader gets those names without joining other tables. The dates and the ISG_GUID are nullable,
 * and IsActive is the only non-nullable value-type column.
 */
using IntegrationService.DAO.Entity;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace IntegrationService.DataAccess.Entity.HR
{
    [Table("IS_OZLUK")]
    public class EmployeeEntity : NEntity
    {
        [Key]
        [Column("PERSONELID")]
        public string PersonelId { get; set; }
        [Column("ISG_GUID")]
        public Guid? ISGGuid { get; set; }
        [Column("COMPANYID")]
        public string CompanyId { get; set; }
        [Column("LOCATIONID")]
        public string LocationId { get; set; }
        [Column("SSLOCATIONID")]
        public string SsLocationId { get; set; }
        [Column("NAME")]
        public string Name { get; set; }
        [Column("MIDDLENAME")]
        public string MiddleName { get; set; }
        [Column("LASTNAME")]
        public string LastName { get; set; }
        [Column("IDENTITYNO")]
        public string IdentityNo { get; set; }
        [Column("REGISTRYNO")]
        public string RegistryNo { get; set; }
        [Column("CODE")]
        public string Code { get; set; }
        /// <summary>
        /// The entity declares no navigation properties, so DepartmentName and the other name
        /// properties are read from this table's own columns and not from the related entities.
        /// </summary>
        [Column("DEPARTMENTID")]
        public string DepartmentId { get; set; }
        [Column("DEPARTMENTNAME")]
        public string DepartmentName { get; set; }
        [Column("DEPARTMENTUNITID")]
        public string DepartmentUnitId { get; set; }
        [Column("DEPARTMENTUNITNAME")]
        public string DepartmentUnitName { get; set; }
        [Column("PERSONELJOBID")]
        public string PersonelJobId { get; set; }
        [Column("PERSONELJOBNAME")]
        public string PersonelJobName { get; set; }
        /// <summary>
        /// Its column PERSONELTITLEID has the same name as PositionEntity's key column.
        /// </summary>
        [Column("PERSONELTITLEID")]
        public string PersonelTitleId { get; set; }
        [Column("PERSONELTITLENAME")]
        public string PersonelTitleName { get; set; }
        [Column("BIRTHDATE")]
        public DateTime? BirthDate { get; set; }
        [Column("BIRTHPLACE")]
        public string BirthPlace { get; set; }
        [Column("SEX")]
        public string Sex { get; set; }
        [Column("CIVILSTATUS")]
        public string CivilStatus { get; set; }
        [Column("BLOODGROUP")]
        public string BloodGroup { get; set; }
        [Column("EDUCATIONSTATUS")]
        public string EducationStatus { get; set; }
        [Column("RECRUITMENTDATE")]
        public DateTime? RecruitmentDate { get; set; }
        /// <summary>
        /// Nullable, like BirthDate and RecruitmentDate, so a NULL date maps to null rather than to
        /// a default DateTime.
        /// </summary>
        [Column("RELEASEDATE")]
        public DateTime? ReleaseDate { get; set; }
        [Column("MOBILEPHONE")]
        public string MobilePhone { get; set; }
        [Column("OFFICEPHONE")]
        public string OfficePhone { get; set; }
        [Column("HOMEPHONE")]
        public string HomePhone { get; set; }
        [Column("EMAIL")]
        public string Email { get; set; }
        [Column("ADDRESS")]
        public string Address { get; set; }
        [Column("PERSONALEMAIL")]
        public string PersonalEmail { get; set; }
        [Column("ISACTIVE")]
        public bool IsActive { get; set; }
    }
}
