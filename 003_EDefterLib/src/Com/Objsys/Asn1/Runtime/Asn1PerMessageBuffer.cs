namespace Com.Objsys.Asn1.Runtime
{
    public interface Asn1PerMessageBuffer
    {
        /// <summary>
        /// Counts bits, not bytes: PER fields need not end on an octet boundary.
        /// </summary>
        int MsgBitCnt
          {
              get;
          }
                
        void ByteAlign();

        bool IsAligned();
         
        // The trace object is global, so that all structures for PER messages
        // use the same number of tabs.

        Asn1PerTraceHandler TraceHandler
        { get; }


        System.IO.Stream GetInputStream();
    }
}
