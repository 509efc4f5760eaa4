namespace SignatureVerifier
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public enum VerificationStatus
    {
        Ok,
        Nok,
        Info
    }

    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public enum SignatureType
    {
        XadEs,
        Oasis
    }

    /// <summary>
    /// One row of the signature info grid, which binds Label, Message and Status by name, so they
    /// are properties.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class VerificationResult
    {
        public VerificationStatus Status { get; set; }
        public string Label { get; set; }
        public string Message { get; set; }
    }
}
