using System.IO;

namespace Com.Objsys.Asn1.Runtime
{
    /// <summary> An InputStream class that encompasses all input streams that where allowed via
    /// BER and PER through a class capable of containing either types of streams.
    /// </summary>
    /// <seealso cref="java.io.InputStream">
    /// </seealso>
    public interface Asn1InputStream
    {
        /// <summary> Returns the number of elements remaining in this operation.</summary>
        int Available();

        /// <summary> Closes this input stream and releases any system resources
        /// associated with the stream.
        /// </summary>
        void Close();

        /// <summary> Marks the current position in this input stream.</summary>
        void Mark();

        /// <summary> Tests if this input stream supports the mark and reset
        /// methods.
        /// </summary>
        bool MarkSupported();

        /// <summary> Repositions this stream to the position at the time the mark method
        /// was last called on this input stream.
        /// </summary>
        void Reset();

        /// <summary> Skips over and discards n bytes of data from this
        /// input stream
        /// 
        /// </summary>
        /// <param name="nbytes">Nbytes of data to skip.
        /// </param>
        /// <exception cref="java.io.IOException">Thrown if the method cannot read from
        /// the underlying input stream or the input stream
        /// is greater then an int or less then zero.
        /// </exception>
        /// <returns> The actual number of skipped bytes.      
        /// </returns>
        long Skip(long nbytes);
    }
}
