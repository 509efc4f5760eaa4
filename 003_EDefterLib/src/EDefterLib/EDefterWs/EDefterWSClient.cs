namespace EDefterLib.EDefterWs {
    using System;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Xml.Serialization;

    // The client side of the GIB e-Defter web service (EDefterWS): the message contracts of its three operations,
    // their data types and the client, written in the style of the generated EDefterWS and WSFault beside it.

    [XmlType(Namespace = "http://webservice.edefter.gib.gov.tr/")]
    [ComVisible(false)]
    public partial class attachment {
        /// <summary>
        /// Order fixes the element sequence: binaryData, then fileName. base64Binary sends the
        /// bytes as base64 text. Unqualified leaves the child elements without the service
        /// namespace.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType = "base64Binary", Order = 0)]
        public byte[] binaryData { get; set; }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        public string fileName { get; set; }
    }

    [XmlType(Namespace = "http://webservice.edefter.gib.gov.tr/")]
    [ComVisible(false)]
    public partial class batchStatus {
        /// <summary>
        /// A missing durumKodu element reads as 0.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public int durumKodu { get; set; }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        public string durumAciklama { get; set; }
    }

    [MessageContract(WrapperName = "sendDocumentFile", WrapperNamespace = "http://webservice.edefter.gib.gov.tr/", IsWrapped = true)]
    [ComVisible(false)]
    public partial class sendDocumentFile {
        /// <summary>
        /// Wrapped, this becomes a child of a sendDocumentFile element in the service namespace.
        /// With no Name given, the field name is the element name, so renaming the field changes
        /// the message.
        /// </summary>
        [MessageBodyMember(Namespace = "http://webservice.edefter.gib.gov.tr/", Order = 0)]
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public attachment documentFile;
    }

    [MessageContract(WrapperName = "sendDocumentFileResponse", WrapperNamespace = "http://webservice.edefter.gib.gov.tr/", IsWrapped = true)]
    [ComVisible(false)]
    public partial class sendDocumentFileResponse {
        [MessageBodyMember(Namespace = "http://webservice.edefter.gib.gov.tr/", Order = 0)]
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
    }

    [MessageContract(WrapperName = "getBatchStatus", WrapperNamespace = "http://webservice.edefter.gib.gov.tr/", IsWrapped = true)]
    [ComVisible(false)]
    public partial class getBatchStatus {
        [MessageBodyMember(Namespace = "http://webservice.edefter.gib.gov.tr/", Order = 0)]
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string paketId;
    }

    [MessageContract(WrapperName = "getBatchStatusResponse", WrapperNamespace = "http://webservice.edefter.gib.gov.tr/", IsWrapped = true)]
    [ComVisible(false)]
    public partial class getBatchStatusResponse {
        [MessageBodyMember(Namespace = "http://webservice.edefter.gib.gov.tr/", Order = 0)]
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public batchStatus @return;
    }

    [MessageContract(WrapperName = "receiveDocumentFile", WrapperNamespace = "http://webservice.edefter.gib.gov.tr/", IsWrapped = true)]
    [ComVisible(false)]
    public partial class receiveDocumentFile {
        [MessageBodyMember(Namespace = "http://webservice.edefter.gib.gov.tr/", Order = 0)]
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string paketId;
    }

    [MessageContract(WrapperName = "receiveDocumentFileResponse", WrapperNamespace = "http://webservice.edefter.gib.gov.tr/", IsWrapped = true)]
    [ComVisible(false)]
    public partial class receiveDocumentFileResponse {
        [MessageBodyMember(Namespace = "http://webservice.edefter.gib.gov.tr/", Order = 0)]
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public attachment @return;
    }

    [ComVisible(false)]
    public partial class EDefterWSClient : ClientBase<EDefterWS>, EDefterWS {

        /// <summary>
        /// Binding and address always come from the caller; this client reads no configuration
        /// file.
        /// </summary>
        public EDefterWSClient(Binding binding, EndpointAddress remoteAddress) :
                base(binding, remoteAddress) {
        }

        /// <summary>
        /// The explicit interface members pass the wrapped messages to the channel. The public
        /// overloads wrap and unwrap them, so callers deal only in plain values.
        /// </summary>
        sendDocumentFileResponse EDefterWS.sendDocumentFile(sendDocumentFile request) {
            return Channel.sendDocumentFile(request);
        }

        public string sendDocumentFile(attachment documentFile) {
            // A response without a return element gives null here, with no exception.
            return ((EDefterWS)this).sendDocumentFile(new sendDocumentFile { documentFile = documentFile }).@return;
        }

        getBatchStatusResponse EDefterWS.getBatchStatus(getBatchStatus request) {
            return Channel.getBatchStatus(request);
        }

        public batchStatus getBatchStatus(string paketId) {
            // paketId is sent as given, with no check for null or empty.
            return ((EDefterWS)this).getBatchStatus(new getBatchStatus { paketId = paketId }).@return;
        }

        receiveDocumentFileResponse EDefterWS.receiveDocumentFile(receiveDocumentFile request) {
            return Channel.receiveDocumentFile(request);
        }

        public attachment receiveDocumentFile(string paketId) {
            return ((EDefterWS)this).receiveDocumentFile(new receiveDocumentFile { paketId = paketId }).@return;
        }
    }
}
