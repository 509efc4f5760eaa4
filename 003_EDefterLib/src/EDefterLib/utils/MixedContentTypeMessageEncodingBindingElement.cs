/*
 * Binding element that plugs the mixed text/MTOM encoder into a WCF binding. It stores a message
 * version and a write encoding, which default to MessageVersion.Default and UTF-8, and passes both
 * to each new encoder factory. Building a channel factory or listener registers the element in the
 * binding parameters and then defers to the inner element.
 */
using System.Runtime.InteropServices;
using System.Text;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace EDefterLib.utils
{
    [ComVisible(false)]
    public class MixedContentTypeMessageEncodingBindingElement : MessageEncodingBindingElement, IWsdlExportExtension
    {
        /// <summary>
        /// Each call builds a new factory, and with it a new encoder, from the current property
        /// values, so changes made before the channel is built take effect.
        /// </summary>
        public override MessageEncoderFactory CreateMessageEncoderFactory()
        {
            return new MixedContentTypeMessageEncoderFactory(this.messageVersion, this.writeEncoding);
        }

        public override MessageVersion MessageVersion
        {
            get
            {
                return this.messageVersion;
            }
            set
            {
                this.messageVersion = value;
            }
        }

        public Encoding WriteEncoding
        {
            get
            {
                return this.writeEncoding;
            }
            set
            {
                this.writeEncoding = value;
            }
        }

        private MessageVersion messageVersion = MessageVersion.Default;
        private Encoding writeEncoding = Encoding.UTF8;

        public override BindingElement Clone()
        {
            return this;
        }

        /// <summary>
        /// Adding itself to BindingParameters lets inner binding elements look up this encoding
        /// element. The result comes entirely from the inner factory or listener.
        /// </summary>
        public override IChannelFactory<TChannel> BuildChannelFactory<TChannel>(BindingContext context)
        {
            context.BindingParameters.Add(this);
            return context.BuildInnerChannelFactory<TChannel>();
        }

        public override IChannelListener<TChannel> BuildChannelListener<TChannel>(BindingContext context)
        {
            context.BindingParameters.Add(this);
            return context.BuildInnerChannelListener<TChannel>();
        }

        public override bool CanBuildChannelFactory<TChannel>(BindingContext context)
        {
            return context.CanBuildInnerChannelFactory<TChannel>();
        }

        public override bool CanBuildChannelListener<TChannel>(BindingContext context)
        {
            return context.CanBuildInnerChannelListener<TChannel>();
        }

        void IWsdlExportExtension.ExportContract(WsdlExporter exporter, WsdlContractConversionContext context)
        {

        }

        /// <summary>
        /// For metadata, the endpoint is exported as an ordinary text encoding with this element's
        /// version and encoding.
        /// </summary>
        void IWsdlExportExtension.ExportEndpoint(WsdlExporter exporter, WsdlEndpointConversionContext context)
        {
            TextMessageEncodingBindingElement mextb = new TextMessageEncodingBindingElement();
            mextb.MessageVersion = this.messageVersion;
            mextb.WriteEncoding = this.WriteEncoding;
            ((IWsdlExportExtension)mextb).ExportEndpoint(exporter, context);
        }
    }
}
