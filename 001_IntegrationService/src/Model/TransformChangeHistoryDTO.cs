/*
 * Records one processed change. It repeats the fields of TransformChangeDTO and adds
 * OperationDate, ResultStatus and ResultText. It also keeps the raw request and response message
 * text of the web service call.
 */
using System;

namespace IntegrationService.Model
{
    public class TransformChangeHistoryDTO : IDTO
    {
        public Guid Id { get; set; }
        public string SourceFkId { get; set; }
        public string SourceFkName { get; set; }
        public string TargetFkId { get; set; }
        public string TargetFkName { get; set; }
        public short? CompanyId { get; set; }
        public string EntityName { get; set; }
        public string OperationType { get; set; }
        public string LoadType { get; set; }
        public DateTime InsertDate { get; set; }
        public DateTime OperationDate { get; set; }
        public short SourceTypeId { get; set; }
        public short TargetTypeId { get; set; }
        public string ResultStatus { get; set; }
        public string ResultCode { get; set; }
        public string ResultText { get; set; }
        /// <summary>
        /// TransformChangeHistoryInspector fills this from the outgoing message while this object
        /// is set on Manager.TransformChangeHistoryDto. ResponseXml is filled from the reply in the
        /// same way.
        /// </summary>
        public string RequestXml { get; set; }
        public string ResponseXml { get; set; }
    }
}
