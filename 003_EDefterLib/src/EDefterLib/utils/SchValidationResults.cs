using System.Collections.Generic;
using System.Linq;
using EDefterLib.Enums;

namespace EDefterLib.utils
{
    /// <summary>
    /// The validation results of one ledger and its approval (berat) file, shown together.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class SchValidationResults
    {
        public string LedgerFilePath { get; set; }
        public string LedgerFileName { get; set; }
        public List<LedgerValidationResult> LedgerValidationResults { get; set; } = new List<LedgerValidationResult>();

        public string ApprovalFilePath { get; set; }
        public string ApprovalFileName { get; set; }
        public List<LedgerValidationResult> ApprovalValidationResults { get; set; } = new List<LedgerValidationResult>();

        public bool HasErrors => (LedgerValidationResults ?? Enumerable.Empty<LedgerValidationResult>())
            .Concat(ApprovalValidationResults ?? Enumerable.Empty<LedgerValidationResult>())
            .Any(r => r.Result == ValidationResultEnum.Error);
    }
}
