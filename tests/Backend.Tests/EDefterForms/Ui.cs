using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Backend.Tests.EDefterForms
{
    /// <summary>
    /// Runs WinForms code on an STA thread and closes its windows: every 100 ms a timer on that
    /// thread hands each open form to the test's handler, which closes the form when done.
    /// </summary>
    static class Ui
    {
        public static void Run(Action body, Action<Form> onOpenForm, int seconds = 60)
        {
            Exception error = null;
            var thread = new Thread(() =>
            {
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    try
                    {
                        foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList())
                            onOpenForm(form);
                    }
                    catch (Exception ex)
                    {
                        error = error ?? ex;
                        foreach (var form in Application.OpenForms.Cast<Form>().ToList()) form.Close();
                    }
                };
                timer.Start();
                try { body(); }
                catch (Exception ex) { error = error ?? ex; }
                finally { timer.Dispose(); }
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromSeconds(seconds)), "the windows did not close in time");
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }
    }

    /// <summary>An object of interface T whose calls go to the given handlers by method name.</summary>
    class Fake<T> : RealProxy
    {
        readonly Dictionary<string, Func<object[], object>> handlers;
        public Fake(Dictionary<string, Func<object[], object>> handlers) : base(typeof(T)) { this.handlers = handlers; }
        public T Object => (T)GetTransparentProxy();

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            if (!handlers.TryGetValue(call.MethodName, out var handler))
                return new ReturnMessage(new NotSupportedException(call.MethodName), call);
            return new ReturnMessage(handler(call.Args), null, 0, call.LogicalCallContext, call);
        }
    }
}
