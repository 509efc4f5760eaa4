/*
 * A WCF client message inspector that copies the text of each outgoing request and each incoming
 * reply into the history record held in Manager.TransformChangeHistoryDto. That object must be set
 * before a call, or these assignments throw a null reference error.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace IntegrationService.Service.Interceptor
{ 
    public class TransformChangeHistoryInspector : IClientMessageInspector
    { 
        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            Manager.TransformChangeHistoryDto.RequestXml = request.ToString();
            // Returns null as the correlation state, which AfterReceiveReply does not read.
            return null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
            Manager.TransformChangeHistoryDto.ResponseXml = reply.ToString();
        }
    }
}
