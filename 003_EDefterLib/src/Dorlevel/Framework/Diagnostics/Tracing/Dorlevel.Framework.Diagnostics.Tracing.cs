/*
 * Provides a concrete trace type and a trace writer backed by a file that is opened or created at
 * construction. The writer reports through RequiresRecreate when that file has reached a size
 * limit given in megabytes.
 */
using System.IO;
using System.Xml.Serialization;
namespace Dorlevel.Framework.Diagnostics.Tracing
{
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class NTrace : NTraceBase<NTraceMsgPack, NTrace>
	{
		public NTrace() : base() { }
	}
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class NTraceFileWriter<TMsgPack> : NTraceCustomWriter<TMsgPack> where TMsgPack : NTraceMsgPack, new()
	{
		private const string FilePfx = "NTraceLog_";
		private const string FileExt = ".log";
		private int fMaxFileSize;
		private string fFileName = string.Empty;
		public NTraceFileWriter(string filename, int maxFileSize) : base(new FileStream(filename, FileMode.OpenOrCreate))
		{
			this.fFileName = filename;
			this.fMaxFileSize = maxFileSize;
		}
		public NTraceFileWriter(string filename) : this(filename, 0) { }
		protected virtual int GetChunkSize()
		{
			// The limit is in megabytes, so maxFileSize 5 gives 5 * 1024 * 1024 = 5242880 bytes.
			return this.fMaxFileSize * 1024 * 1024;
		}
		public override bool RequiresRecreate()
		{
			if (!File.Exists(this.fFileName))
			{
				return false;
			}
			// A limit of zero or less never triggers recreation, which is the case for the
			// single-argument constructor that passes 0.
			return this.fMaxFileSize > 0 && (new FileInfo(this.fFileName).Length >= this.GetChunkSize());
		}
	}
}
