/*
 * Holds one history row. TransformChangeHistoryMapper copies it to and from
 * TransformChangeHistoryDTO by property name, and TransformChangeHistoryDAO writes it through
 * BaseDAO. It repeats the queue row's columns and adds OperationDate, ResultStatus, ResultText and
 * both XML texts.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace IntegrationService.DataAccess.Entity
{
    /// <summary>
    /// One row per change sent, with its result and the SOAP request and reply.
    /// </summary>
    [Table("LOGOTRANSFORMCHANGEHISTORY")]
    public class TransformChangeHistoryEntity
    {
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
        [Column("INSERTDATE")]
        public DateTime InsertDate { get; set; }
        /// <summary>
        /// Sits beside InsertDate, which keeps the time the change entered the queue.
        /// </summary>
        [Column("OPERATIONDATE")]
        public DateTime OperationDate { get; set; }
        [Column("SOURCETYPEID")]
        public short SourceTypeId { get; set; }
        [Column("TARGETTYPEID")]
        public short TargetTypeId { get; set; }
        /// <summary>
        /// Sits beside ResultCode and ResultText, whose names match the members of OperationResult.
        /// </summary>
        [Column("RESULTSTATUS")]
        public string ResultStatus { get; set; }
        [Column("RESULTCODE")]
        public string ResultCode { get; set; }
        [Column("RESULTTEXT")]
        public string ResultText { get; set; }
        /// <summary>
        /// RequestXml and ResponseXml are plain strings holding whole SOAP messages.
        /// </summary>
        [Column("REQUESTXML")]
        public string RequestXml { get; set; }
        [Column("RESPONSEXML")]
        public string ResponseXml { get; set; }
    }
}
