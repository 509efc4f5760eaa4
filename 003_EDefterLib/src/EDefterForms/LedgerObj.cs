namespace EDefterForms
{
    /// <summary>
    /// One row of the ledger and approval grids in UploadFileDialog (columns Code and Value).
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class LedgerObj
    {
        public string Code { get; set; }

        public string Value { get; set; }
    }
}
