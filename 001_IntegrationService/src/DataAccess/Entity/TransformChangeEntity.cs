/*
 * Holds one queued change as Entity Framework reads it. TransformChangeDAO.GetNext picks the
 * waiting row with the smallest InsertDate, and TransformChangeMapper copies it to
 * TransformChangeDTO by property name.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace IntegrationService.DataAccess.Entity
{
    /// <summary>
    /// Queue of HR changes, filled by the triggers of SH_Scripts and the initial-load scripts. A
    /// row with no ResultCode is waiting; 50 is being read, 500 failed.
    /// </summary>
    [Table("LOGOTRANSFORMCHANGE")]
    public class TransformChangeEntity
    {
        /// <summary>
        /// A Guid key, so BaseDAO.Get and Delete expect a Guid id.
        /// </summary>
        [Key]
        [Column("ID")]
        public Guid Id { get; set; }
        [Column("SOURCEFKID")]
        public string SourceFkId { get; set; }
        [Column("SOURCEFKNAME")]
        public string SourceFkName { get; set; }
        [Column("TARGETFKID")]
        public string TargetFkId { get; set; }
        [Column("TARGETFKNAME")]
        public string TargetFkName { get; set; }
        [Column("COMPANYID")]
        public short? CompanyId { get; set; }
        [Column("ENTITYNAME")]
        public string EntityName { get; set; }
        [Column("OPERATIONTYPE")]
        public string OperationType { get; set; }
        [Column("LOADTYPE")]
        public string LoadType { get; set; }
        /// <summary>
        /// Sets the processing order: a row inserted earlier is read first.
        /// </summary>
        [Column("INSERTDATE")]
        public DateTime InsertDate { get; set; }
        [Column("SOURCETYPEID")]
        public short SourceTypeId { get; set; }
        [Column("TARGETTYPEID")]
        public short TargetTypeId { get; set; }
        /// <summary>
        /// GetNext selects only rows where this is null, so setting any value takes the row out of
        /// the queue.
        /// </summary>
        [Column("RESULTCODE")]
        public string ResultCode { get; set; }
        [Column("ERRORTEXT")]
        public string ErrorText { get; set; }
    }
}
