// Stand-in for the maker's Dorlevel.Framework.Service.Client.NWcfClientConnectBase<TChannel, TSelf>, the WCF client
// base of SsoClient. The SSO service is the licence and contract service and can't be had here: this stand-in never
// connects. Every Call reports the service as unreachable (EndpointNotFoundException) to the caller's error handler,
// so SsoClient refuses every licence, contract, version and module query just as it does when the service is down.
using System;
using System.ServiceModel;

namespace Dorlevel.Framework.Service.Client
{
    public abstract class NWcfClientConnectBase<TChannel, TSelf> where TSelf : NWcfClientConnectBase<TChannel, TSelf>, new()
    {
        private static TSelf _instance;
        private static readonly object InstanceLock = new object();

        public static TSelf Instance()
        {
            lock (InstanceLock)
            {
                return _instance ?? (_instance = new TSelf());
            }
        }

        protected abstract string GetClientConnAddrKey();
        protected abstract string Msg_EndPointNotFoundException();
        protected abstract string Msg_ServiceClosing();
        protected abstract string Msg_ServiceClosed();
        protected abstract string Msg_ServiceFaulted();
        protected abstract string GetEndPointAddress();
        protected abstract TChannel CreateChannel(string addr, TimeSpan? operationTimeout);

        protected virtual SecurityMode WcfSecurityMode() => SecurityMode.None;

        protected void Call(Action<TChannel> action, Action<Exception> error)
        {
            error(new EndpointNotFoundException(Msg_EndPointNotFoundException()));
        }

        public void Disconnect()
        {
        }
    }
}
