/*
 * Maps rows of the IS_BIRIM table onto DepartmentUnitEntity, keyed by the string DEPARTMENTUNITID
 * column, with the same shape as DepartmentEntity.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace IntegrationService.DataAccess.Entity
{
    [Table("IS_BIRIM")]
    public class DepartmentUnitEntity
    {
        [Key]    
        [Column("DEPARTMENTUNITID")]
        public string DepartmentUnitId { get; set; }
        /// <summary>
        /// Nullable, so units lacking an ISG_GUID value still map; IsEHSUnit and IsActive are plain
        /// bools.
        /// </summary>
        [Column("ISG_GUID")]
        public Guid? ISGGuid { get; set; }
        [Column("COMPANYID")]
        public string CompanyId { get; set; }
        [Column("NAME")]
        public string Name { get; set; }
        [Column("ISEHSUNIT")]
        public bool IsEHSUnit { get; set; }
        [Column("CODE")]
        public string Code { get; set; }
        [Column("ISACTIVE")]
        public bool IsActive { get; set; }

    }
}
