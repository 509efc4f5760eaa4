// Stands in for Topshelf's service configurator (see HostFactory.cs): the factory and the start
// and stop actions of one service.
using System;

namespace Topshelf.ServiceConfigurators
{
    public class ServiceConfigurator<T> : IConsoleService where T : class
    {
        Func<string, T> _factory;
        Action<T> _start;
        Action<T> _stop;
        T _service;

        public void ConstructUsing(Func<string, T> factory) { _factory = factory; }

        public void WhenStarted(Action<T> start) { _start = start; }

        public void WhenStopped(Action<T> stop) { _stop = stop; }

        void IConsoleService.Start(string serviceName)
        {
            _service = _factory(serviceName);
            _start(_service);
        }

        void IConsoleService.Stop()
        {
            _stop(_service);
        }
    }
}
