/*
 * Maps rows of the IS_SIRKET table onto LocationEntity, keyed by the string LOCATIONID column.
 * Each row holds contact, tax and social security details next to the owning company's id and
 * name.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace IntegrationService.DataAccess.Entity
{
    [Table("IS_SIRKET")]
    public class LocationEntity
    {
        [Key]
        [Column("LOCATIONID")]
        public string LocationId { get; set; }
        /// <summary>
        /// Nullable, so rows without an ISG_GUID still load.
        /// </summary>
        [Column("ISG_GUID")]
        public Guid? ISGGuid { get; set; }
        [Column("NAME")]
        public string Name { get; set; }
        [Column("TITLE")]
        public string Title { get; set; }
        [Column("COMPANYID")]
        public string CompanyId { get; set; }
        [Column("COMPANYNAME")]
        public string CompanyName { get; set; }
        /// <summary>
        /// Non-nullable int, so DANGERCLASS must hold a value in every row read; a nullable column
        /// would need int? here.
        /// </summary>
        [Column("DANGERCLASS")]
        public int DangerClass { get; set; }
        /// <summary>
        /// Property and column are spelled IsSubContructor and ISSUBCONTRUCTOR; any rename must
        /// keep the Column string matching the table.
        /// </summary>
        [Column("ISSUBCONTRUCTOR")]
        public bool IsSubContructor { get; set; }
        [Column("ISACTIVE")]
        public bool IsActive { get; set; }
        [Column("CODE")]
        public string Code { get; set; }
        [Column("WEBSITE")]
        public string WebSite { get; set; }
        [Column("TELEPHONE")]
        public string Telephone { get; set; }
        [Column("FAX")]
        public string Fax { get; set; }
        [Column("TAXOFFICE")]
        public string TaxOffice { get; set; }
        [Column("SOCIALSECURITYNUMBER")]
        public string SocialSecurityNumber { get; set; }
        [Column("ADDRESS")]
        public string Address { get; set; }
        [Column("TAXNUMBER")]
        public string TaxNumber { get; set; }
        [Column("MAILADDRESS")]
        public string MailAddress { get; set; }
    }
}
