/*
 * Maps the LOGOINTEGRATIONSERVICELOG table, where each row is a message with its date, keyed by a
 * nullable Guid LogId column.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace IntegrationService.DataAccess.Entity
{
    [Table("LOGOINTEGRATIONSERVICELOG")]
    public class LogEntity
    {
        [Key]
        [Column("LOGID")]
        public Guid? LogId { get; set; }
        [Column("DATE")]
        public DateTime Date { get; set; }
        [Column("MESSAGE")]
        public string Message { get; set; }
    }
}
