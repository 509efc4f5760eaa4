/*
 * A WCF message encoder that reads each incoming message with either a text encoder or an MTOM
 * encoder, picked by the message's content type, and writes every outgoing message as text. The
 * constructor builds both inner encoders from the same message version and write encoding. Read
 * calls route through GetEncoderForContentType, write calls go straight to the text encoder, and
 * property lookups fall through text, then MTOM, then the base class.
 */
using System.IO;
using System.Runtime.InteropServices;
using System.ServiceModel.Channels;
using System.Text;
using System.Xml;

namespace EDefterLib.utils
{
    [ComVisible(false)]
    public class MixedContentTypeMessageEncoder : MessageEncoder
    {
        private readonly MessageEncoder _textEncoder;
        private readonly MessageEncoder _mtomEncoder;

        public MixedContentTypeMessageEncoder(MessageVersion messageVersion, Encoding writeEncoding)
        {
            XmlDictionaryReaderQuotas quotas = new XmlDictionaryReaderQuotas();
            
            quotas.MaxStringContentLength=System.Int32.MaxValue;
            quotas.MaxArrayLength=System.Int32.MaxValue;
            quotas.MaxBytesPerRead=System.Int32.MaxValue;
            quotas.MaxDepth=System.Int32.MaxValue;
            quotas.MaxNameTableCharCount=System.Int32.MaxValue;

            // Reader quotas bound string length, array size, bytes per read, nesting depth and
            // name table size during parsing. Each is raised to Int32.MaxValue, so none of these
            // limits rejects a large or deeply nested message.
            var initializeTextMessageEncodingBindingElement = new TextMessageEncodingBindingElement(messageVersion, writeEncoding);
            initializeTextMessageEncodingBindingElement.ReaderQuotas.MaxStringContentLength=System.Int32.MaxValue;
            initializeTextMessageEncodingBindingElement.ReaderQuotas.MaxArrayLength=System.Int32.MaxValue;
            initializeTextMessageEncodingBindingElement.ReaderQuotas.MaxBytesPerRead=System.Int32.MaxValue;
            initializeTextMessageEncodingBindingElement.ReaderQuotas.MaxDepth=System.Int32.MaxValue;
            initializeTextMessageEncodingBindingElement.ReaderQuotas.MaxNameTableCharCount=System.Int32.MaxValue;

            _textEncoder = initializeTextMessageEncodingBindingElement.CreateMessageEncoderFactory().Encoder;
            
            // The MTOM encoder gets the same version, encoding and quotas, so limits are the same
            // whichever encoder parses a message.
            var initializeMtomEncoderFactoryEncoder = new MtomMessageEncodingBindingElement(messageVersion, writeEncoding);
            initializeMtomEncoderFactoryEncoder.ReaderQuotas.MaxStringContentLength=System.Int32.MaxValue;
            initializeMtomEncoderFactoryEncoder.ReaderQuotas.MaxArrayLength=System.Int32.MaxValue;
            initializeMtomEncoderFactoryEncoder.ReaderQuotas.MaxBytesPerRead=System.Int32.MaxValue;
            initializeMtomEncoderFactoryEncoder.ReaderQuotas.MaxDepth=System.Int32.MaxValue;
            initializeMtomEncoderFactoryEncoder.ReaderQuotas.MaxNameTableCharCount=System.Int32.MaxValue;

            _mtomEncoder = initializeMtomEncoderFactoryEncoder.CreateMessageEncoderFactory().Encoder; 
        }

        /// <summary>
        /// ContentType comes from the text encoder, which matches what the write methods produce.
        /// MediaType and MessageVersion are taken from the MTOM encoder.
        /// </summary>
        public override string ContentType=> _textEncoder.ContentType;

        public override string MediaType=> _mtomEncoder.MediaType;

        public override MessageVersion MessageVersion=> _mtomEncoder.MessageVersion;

        /// <summary>
        /// Support is decided by the MTOM encoder alone.
        /// </summary>
        public override bool IsContentTypeSupported(string contentType)
        {
            return _mtomEncoder.IsContentTypeSupported(contentType);
        }

        /// <summary>
        /// Returns the first non-null result, asking the text encoder, then the MTOM encoder, then
        /// the base MessageEncoder.
        /// </summary>
        public override T GetProperty<T>()
        {
            T retProperty = _textEncoder.GetProperty<T>();
            if (retProperty == null)
            {
                retProperty = _mtomEncoder.GetProperty<T>();
            }

            if (retProperty == null)
            {
                retProperty = base.GetProperty<T>();
            }

            return retProperty;
        }

        /// <summary>
        /// Both read overloads pick an inner encoder by content type and pass every argument
        /// through unchanged.
        /// </summary>
        public override Message ReadMessage(System.ArraySegment<byte> buffer, BufferManager bufferManager, string contentType)
        {
            return this.GetEncoderForContentType(contentType).ReadMessage(buffer, bufferManager, contentType);
        }

        public override Message ReadMessage(Stream stream, int maxSizeOfHeaders, string contentType)
        {
            return this.GetEncoderForContentType(contentType).ReadMessage(stream, maxSizeOfHeaders, contentType);
        }

        /// <summary>
        /// Both the buffered and the streamed write overloads always use the text encoder, never
        /// MTOM.
        /// </summary>
        public override System.ArraySegment<byte> WriteMessage(Message message, int maxMessageSize, BufferManager bufferManager, int messageOffset)
        {
            return _textEncoder.WriteMessage(message, maxMessageSize, bufferManager, messageOffset);
        }

        public override void WriteMessage(Message message, Stream stream)
        {
            _textEncoder.WriteMessage(message, stream);
        }

        /// <summary>
        /// The text encoder is chosen only when it accepts the content type. Anything it rejects,
        /// such as MTOM's multipart/related or an unknown type, goes to the MTOM encoder.
        /// </summary>
        private MessageEncoder GetEncoderForContentType(string contentType)
        {
            return this._textEncoder.IsContentTypeSupported(contentType) ? this._textEncoder : this._mtomEncoder;
        }
    }
}
