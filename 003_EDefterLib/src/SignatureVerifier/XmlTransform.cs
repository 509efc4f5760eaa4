using System;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
namespace SignatureVerifier
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class XmlDSigContextFunction : global::System.Xml.Xsl.IXsltContextFunction
    {
        private XmlNodeList xnl;

        public global::System.Xml.XPath.XPathResultType[] ArgTypes
        {
            get
            {
                return new System.Xml.XPath.XPathResultType[0];
            }
        }

        public int Maxargs
        {
            get { return 0; }
        }

        public int Minargs
        {
            get { return 0; }
        }

        public global::System.Xml.XPath.XPathResultType ReturnType
        {
            get { return System.Xml.XPath.XPathResultType.NodeSet; }
        }

        public XmlDSigContextFunction(XmlNodeList xnl)
        {
            this.xnl = xnl;
        }

        #region Miembros de Xsl::IXsltContextFunction

        public object Invoke(System.Xml.Xsl.XsltContext xsltContext, object[] args, System.Xml.XPath.XPathNavigator docContext)
        {
            return new XPathNodeIteratorNodeList(xnl);
        }

        #endregion
    }

    internal class XmlBase64Transform : XmlTransform
    {
        internal XmlBase64Transform() : base()
        {
        }

        public override XmlOutputTransform getXmlTransform(XmlOutputTransform xnl)
        {
            if (xnl == null)
            {
                return null;
            }
            if (xnl.getNodeList().Count == 0)
            {
                return xnl;
            }
            XmlNode node = getNodeList(xnl.getNodeList());
            return new XmlOutputTransform(Convert.FromBase64String(node.InnerText));
        }

        protected override bool Initialize(XmlNode node, XmlReference reference)
        {
            base.Initialize(node, reference);
            return true;
        }
    }
}
