/*
 * Test helpers for WinForms and signing code. Ui queues each test's body onto one long-lived STA
 * thread and polls that thread's visible forms with a timer, so dialogs opened by the body can be
 * inspected and closed. Fake<T> builds an interface object from a dictionary of handlers, so a
 * dependency can be faked without a hand-written class. TestSignature signs an XML text with a new
 * key and self-signed certificate, for code that reads signed documents.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Security.Cryptography.Xml;
using System.Threading;
using System.Xml;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using System.Windows.Forms;
using Xunit;

namespace Backend.Tests.EDefterForms
{
    /// <summary>
    /// Runs WinForms code on one STA thread and closes its windows: every 100 ms a timer on that
    /// thread hands each open form to the test's handler, which closes the form when done. One
    /// thread serves all tests, because Mono posts every background worker's completion to the
    /// thread that first made a WindowsFormsSynchronizationContext.
    /// </summary>
    static class Ui
    {
        /// <summary>
        /// Run adds actions here and the UI thread takes them one at a time, in order; while the
        /// queue is empty that thread blocks, so it lives as long as the process.
        /// </summary>
        static readonly BlockingCollection<Action> Work = new BlockingCollection<Action>();

        static Ui()
        {
            var thread = new Thread(() =>
            {
                // As under a running window: background workers report back to this thread.
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                foreach (var action in Work.GetConsumingEnumerable()) action();
            }) { IsBackground = true };
            // The apartment state can only be set before Start, which is why it comes here;
            // WinForms dialogs expect an STA thread.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// Blocks the calling test until the queued action ends or the timeout passes. The body
        /// runs on the UI thread, so the timer only ticks while the body pumps messages, for
        /// example inside ShowDialog; onOpenForm must close each dialog it finishes with, or the
        /// body never returns.
        /// </summary>
        public static void Run(Action body, Action<Form> onOpenForm, int seconds = 60)
        {
            Exception error = null;
            // Set in the finally below, so a body that throws still releases the waiting test.
            var done = new ManualResetEventSlim();
            Work.Add(() =>
            {
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    // OpenForms lists forms in the order they opened, so after Reverse the newest
                    // visible form comes first and is the one closed after a failure.
                    var forms = Application.OpenForms.Cast<Form>().Where(f => f.Visible).Reverse().ToList();
                    try
                    {
                        if (error == null)
                            foreach (var form in forms) onOpenForm(form);
                    }
                    catch (Exception ex) { error = ex; }
                    // After a failure, every tick closes the innermost window until none is left.
                    if (error != null && forms.Any()) forms[0].Close();
                };
                timer.Start();
                // error ?? ex keeps a handler failure over a later exception from the body, which
                // is often only a result of the forced closing.
                try { body(); }
                catch (Exception ex) { error = error ?? ex; }
                finally { timer.Dispose(); done.Set(); }
            });
            // On timeout the action keeps running on the shared thread, so later tests queue
            // behind it.
            Assert.True(done.Wait(TimeSpan.FromSeconds(seconds)), "the windows did not close in time");
            // Rethrows the first failure with its original stack trace.
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// Searches all nested controls; Single throws when no control or more than one has the
        /// name, and the cast throws on a different type.
        /// </summary>
        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }
    }

    /// <summary>An object of interface T whose calls go to the given handlers by method name.</summary>
    class Fake<T> : RealProxy
    {
        /// <summary>
        /// Keyed by method name only, so overloads share a handler, and property accessors arrive
        /// under names such as get_Name.
        /// </summary>
        readonly Dictionary<string, Func<object[], object>> handlers;
        public Fake(Dictionary<string, Func<object[], object>> handlers) : base(typeof(T)) { this.handlers = handlers; }
        public T Object => (T)GetTransparentProxy();

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            if (!handlers.TryGetValue(call.MethodName, out var handler))
                return new ReturnMessage(new NotSupportedException(call.MethodName), call);
            // No out arguments are returned, so out and ref parameters of faked methods stay
            // unset; a missing handler throws NotSupportedException at the caller.
            return new ReturnMessage(handler(call.Args), null, 0, call.LogicalCallContext, call);
        }
    }

    /// <summary>An enveloped RSA-SHA256 signature with a new self-signed signing certificate.</summary>
    static class TestSignature
    {
        /// <summary>
        /// Each call makes a new 2048-bit key and a certificate valid from a day ago to 30 days
        /// ahead, so no two results share a key.
        /// </summary>
        public static string Sign(string xml)
        {
            var generator = new RsaKeyPairGenerator();
            generator.Init(new Org.BouncyCastle.Crypto.KeyGenerationParameters(new SecureRandom(), 2048));
            var keys = generator.GenerateKeyPair();
            var certificate = new X509V3CertificateGenerator();
            certificate.SetSerialNumber(BigInteger.One);
            certificate.SetIssuerDN(new X509Name("CN=TEST MALI MUHUR"));
            certificate.SetSubjectDN(new X509Name("CN=TEST MALI MUHUR"));
            certificate.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            certificate.SetNotAfter(DateTime.UtcNow.AddDays(30));
            certificate.SetPublicKey(keys.Public);
            certificate.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(KeyUsage.DigitalSignature | KeyUsage.NonRepudiation));
            var cert = certificate.Generate(new Asn1SignatureFactory("SHA256WITHRSA", keys.Private));

            // PreserveWhitespace is off, so whitespace-only nodes are dropped before the digest,
            // and the returned text is that same whitespace-free form.
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            var signed = new SignedXml(doc) { SigningKey = DotNetUtilities.ToRSA((RsaPrivateCrtKeyParameters)keys.Private) };
            signed.SignedInfo.SignatureMethod = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";
            // An empty URI references the whole document; the enveloped transform leaves the
            // Signature element out of the digest, so appending it afterwards keeps the digest
            // valid.
            var reference = new Reference("") { DigestMethod = "http://www.w3.org/2001/04/xmlenc#sha256" };
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            signed.AddReference(reference);
            // Carries the certificate, so a reader can take the public key from the signature
            // itself.
            signed.KeyInfo.AddClause(new KeyInfoX509Data(DotNetUtilities.ToX509Certificate(cert)));
            signed.ComputeSignature();
            // ImportNode gives doc its own copy, which AppendChild needs whatever document GetXml
            // built the element in.
            doc.DocumentElement.AppendChild(doc.ImportNode(signed.GetXml(), true));
            return doc.OuterXml;
        }
    }
}
