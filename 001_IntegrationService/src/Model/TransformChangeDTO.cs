/*
 * Describes one queued change to transfer: the entity and operation, the source and target keys
 * and names, and the source and target type ids. It also holds a result code and error text.
 * TransformChangeService.GetNext hands these out one at a time.
 */
using System;

namespace IntegrationService.Model
{
    public class TransformChangeDTO : IDTO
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
        public short SourceTypeId { get; set; }
        public short TargetTypeId { get; set; }
        public string ResultCode { get; set; }
        public string ErrorText { get; set; }
    }
}
