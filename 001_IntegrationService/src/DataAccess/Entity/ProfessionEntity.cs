using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace IntegrationService.DataAccess.Entity
{
    /// <summary>
    /// Maps to table IS_MESLEK and keyed by PersonelJobId, which matches
    /// EmployeeEntity.PersonelJobId.
    /// </summary>
    [Table("IS_MESLEK")]
    public class ProfessionEntity
    {
        [Key]
        [Column("PERSONELJOBID")]
        public string PersonelJobId { get; set; }
        [Column("ISG_GUID")]
        public Guid? ISGGuid { get; set; }
        [Column("NAME")]
        public string Name { get; set; }
        [Column("ISACTIVE")]
        public bool IsActive { get; set; }
    }
}
