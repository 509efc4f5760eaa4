/*
 * Holds one company row for Entity Framework; CompanyHRMapper copies it to CompanyHRDTO by
 * property name, so renaming a property here breaks that copy.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace IntegrationService.DataAccess.Entity
{
    /// <summary>
    /// Maps to table IS_FIRMA and keyed by CompanyId.
    /// </summary>
    [Table("IS_FIRMA")]
    public class CompanyEntity
    {
        [Key]
        [Column("COMPANYID")]
        public string CompanyId { get; set; }
        [Column("ISG_GUID")]
        public Guid? ISGGuid { get; set; }
        [Column("NAME")]
        public string Name { get; set; }
        [Column("CODE")]
        public string Code { get; set; }
        /// <summary>
        /// A non-nullable bool, so reading a row whose column holds NULL throws.
        /// </summary>
        [Column("ISACTIVE")]
        public bool IsActive { get; set; }
        [Column("ISPHSU")]
        public bool IsPHSU { get; set; }
    }
}
