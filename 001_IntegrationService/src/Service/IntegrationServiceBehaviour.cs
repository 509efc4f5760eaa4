/*
 * Wires a client-side message inspector into WCF endpoints. When this behaviour is attached to a
 * client endpoint, WCF calls ApplyClientBehavior once while building that endpoint's client
 * runtime. From then on, messages sent and received through that client pass through the inspector
 * it registers.
 */
using IntegrationService.Service.Interceptor;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Description;

namespace IntegrationService.Service
{
    public class IntegrationServiceBehaviour : IEndpointBehavior
    {
        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {

        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {

        }

        /// <summary>
        /// A new inspector is created each time the behaviour is applied, so endpoints never share
        /// one. Only the client runtime gets it; the dispatch side is left unchanged.
        /// </summary>
        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            var myInspector = new TransformChangeHistoryInspector();

            clientRuntime.MessageInspectors.Add(myInspector);
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }
}
