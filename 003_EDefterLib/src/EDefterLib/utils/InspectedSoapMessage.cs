/*
 * Plugs request signing and reply capture into a WCF client. CapturingEndpointBehavior adds a
 * CapturingMessageInspector that shares its InspectedSoapMessages instance. Before each request is
 * sent, the inspector loads the message into an XmlDocument and signs it with
 * EdRequestBuilder.BuildAndSignRequest. It then writes the document to a temporary file and
 * rebuilds the outgoing Message from that file's bytes. After a reply arrives, the reply text is
 * stored in the shared Response.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Xml;

namespace EDefterLib.utils
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class InspectedSoapMessages
    {
        public string Request { get; set; }
        public string Response { get; set; }
    }

    [System.Runtime.InteropServices.ComVisible(false)]
    public class CapturingEndpointBehavior : IEndpointBehavior
    {
        public InspectedSoapMessages SoapMessages { get; set; }

        public CapturingEndpointBehavior(InspectedSoapMessages soapMessages)
        {
            SoapMessages = soapMessages;
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // Only the client side adds behavior; the other interface methods do nothing.
            clientRuntime.MessageInspectors.Add(new CapturingMessageInspector(SoapMessages));
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }

    [System.Runtime.InteropServices.ComVisible(false)]
    public class CapturingMessageInspector : IClientMessageInspector
    {
        public InspectedSoapMessages SoapMessages { get; set; }

        public CapturingMessageInspector(InspectedSoapMessages soapMessages)
        {
            SoapMessages = soapMessages;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
            // Each reply overwrites the previous one, so only the most recent reply text is kept.
            SoapMessages.Response = reply.ToString();
        }

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            var soapDocument = new XmlDocument();
            // A null request is passed through without signing.
            if (request == null)
                return null;
            soapDocument.LoadXml(request.ToString());
            EdRequestBuilder.BuildAndSignRequest(soapDocument);
            var tempFileName = GetTempFileName();
            // The document is written as UTF-8 without a byte order mark and with no indentation,
            // so the signed text nodes are saved exactly as they were signed.
            using (var xtw = new XmlTextWriter(tempFileName, new System.Text.UTF8Encoding(false)) { Formatting = Formatting.None })
            {
                soapDocument.Save(xtw);
            }
            // All file bytes are read into memory before the file is deleted, so the new message
            // does not depend on the file. The original message version is kept, and header size
            // is not limited.
            var soapMessage = Message.CreateMessage(new XmlTextReader(new StreamReader(new MemoryStream(File.ReadAllBytes(tempFileName)), new System.Text.UTF8Encoding(false))), int.MaxValue, request.Version);
            File.Delete(tempFileName);
            request = soapMessage;
            return null;
        }

        /// <summary>
        /// A GUID-based name is reserved by creating the file with CreateNew. If any step throws,
        /// Path.GetTempFileName supplies a name instead, and that call also creates an empty file.
        /// </summary>
        private static string GetTempFileName()
        {
            try
            {
                var tempDir = Path.GetTempPath();
                var tempFileName = Path.Combine(tempDir, string.Format("edefter{0}.xml", Guid.NewGuid()));
                if (File.Exists(tempFileName))
                    File.Delete(tempFileName);
                using (new FileStream(tempFileName, FileMode.CreateNew))
                {
                    return tempFileName;
                }
            }
            catch (Exception)
            {
                return Path.GetTempFileName();
            }
        }
    }
}
