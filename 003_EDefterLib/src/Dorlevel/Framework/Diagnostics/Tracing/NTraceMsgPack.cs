/*
 * Holds one trace entry's level, message and exception, and formats the level and message as a
 * single line.
 */
using System;
using System.Runtime.InteropServices;


namespace Dorlevel.Framework.Diagnostics.Tracing
{
    [ComVisible(false)]
    public class NTraceMsgPack
    {
        public NTraceLevel Level = NTraceLevel.Error;

        public string Message;
        public Exception Ex;

        public virtual string GetCategoryString()
        {
            return String.Empty;
        }

        public override string ToString()
        {
            // Only Verbose entries add the local time at the moment of formatting, as in "[Verbose
            // - time] - msg", while others read "[Error] - msg".
            return "[" + Level + (Level == NTraceLevel.Verbose ? " - " + DateTime.Now.ToString() : String.Empty) + "] - " + Message;
        }
    }
}
