/*
 * Creates one MixedContentTypeMessageEncoder in its constructor and returns that same instance
 * from Encoder on every call. MessageVersion is read back from the encoder, while WriteEncoding
 * returns the value passed in.
 */
using System.Runtime.InteropServices;
using System.ServiceModel.Channels;
using System.Text;

namespace EDefterLib.utils
{
    [ComVisible(false)]
    public class MixedContentTypeMessageEncoderFactory : MessageEncoderFactory
	{
		private MessageVersion messageVersion;
		private Encoding writeEncoding;
		private MixedContentTypeMessageEncoder encoder;

		public MixedContentTypeMessageEncoderFactory(MessageVersion messageVersion, Encoding writeEncoding)
		{
			this.messageVersion = messageVersion;
			this.writeEncoding = writeEncoding;
			encoder = new MixedContentTypeMessageEncoder(messageVersion, writeEncoding);
		}

		public override MessageEncoder Encoder
		{
			get { return encoder; }
		}

		public Encoding WriteEncoding
		{
			get { return writeEncoding; }
		}

		public override MessageVersion MessageVersion
		{
			get { return encoder.MessageVersion; }
		}
	}
}
