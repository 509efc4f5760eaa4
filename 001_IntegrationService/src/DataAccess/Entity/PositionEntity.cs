/*
 * Maps rows of IS_POZISYON onto PositionEntity, keyed by PERSONELTITLEID, the same column name
 * EmployeeEntity uses for an employee's title id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace IntegrationService.DataAccess.Entity
{
    [Table("IS_POZISYON")]
    public class PositionEntity
    {
        [Key]    
        [Column("PERSONELTITLEID")]
        public string PersonelTitleId { get; set; }
        /// <summary>
        /// Nullable, so positions without an ISG_GUID still load; IsActive is a plain bool.
        /// </summary>
        [Column("ISG_GUID")]
        public Guid? ISGGuid { get; set; }
        [Column("NAME")]
        public string Name { get; set; }
        [Column("COMPANYID")]
        public string CompanyId { get; set; }
        [Column("ISACTIVE")]
        public bool IsActive { get; set; }
        [Column("EXPLANATION")]
        public string Explanation { get; set; }
        [Column("CODE")]
        public string Code { get; set; }
    }
}
