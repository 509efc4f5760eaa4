/*
 * Maps rows of the IS_DEPARTMAN table onto DepartmentEntity through data annotations, with the
 * string DEPARTMENTID column as the primary key.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace IntegrationService.DataAccess.Entity
{
    [Table("IS_DEPARTMAN")]
    public class DepartmentEntity
    {
        [Key]
        [Column("DEPARTMENTID")]
        public string DepartmentId { get; set; }
        /// <summary>
        /// Nullable, so a row whose ISG_GUID is NULL still loads; the bool flags below are not
        /// nullable.
        /// </summary>
        [Column("ISG_GUID")]
        public Guid? ISGGuid { get; set; }
        [Column("COMPANYID")]
        public string CompanyId { get; set; }
        [Column("NAME")]
        public string Name { get; set; }
        [Column("ISEHSDEPARTMENT")]
        public bool IsEHSDepartment { get; set; }
        [Column("CODE")]
        public string Code { get; set; }
        [Column("ISACTIVE")]
        public bool IsActive { get; set; }
        
    }
}
