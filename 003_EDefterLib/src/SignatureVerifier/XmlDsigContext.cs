/*
 * Supplies the XPath evaluation context for signature transforms so that expressions calling
 * here() resolve. ResolveFunction answers only that name, with a function returning the node list
 * given at construction or later through setDefaultList. Variables resolve to null, whitespace is
 * preserved, and any two documents compare as equal.
 */
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
namespace SignatureVerifier
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class XmlDsigContext :XsltContext
    {
        private XmlNodeList xnl;


#region Miembros de Xsl::XsltContext

public override string DefaultNamespace
{
    get { return base.DefaultNamespace;}
}
public override XmlNameTable NameTable
{
    get { return base.NameTable; }
}
public override bool Whitespace
{
    get { return true; }
}

#endregion

        private XmlDsigContext() 
        { 
        }

        private XmlDsigContext(NameTable table) : base(table) 
        {
        }

        public XmlDsigContext(NameTable table, XmlNodeList xnl) : base(table) 
        {
            this.xnl = xnl;
        }

        #region Miembros de Xsl::XsltContext

        public override int CompareDocument(string baseUri, string nextbaseUri)
        {
            return 0;
        }

        public override bool PreserveWhitespace(XPathNavigator node)
        {
            return true;
        }

        /// <summary>
        /// The prefix is ignored, so here() under any prefix resolves the same way; every other
        /// name gets null.
        /// </summary>
        public override IXsltContextFunction ResolveFunction(string prefix, string name, XPathResultType[] ArgTypes)
        {
            if (name != ("here"))
            {
                return null;
            }
            return new XmlDSigContextFunction(this.xnl);
        }

        public override IXsltContextVariable ResolveVariable(string prefix, string name)
        {
            return null;
        }

        #endregion

        #region Miembros de XmlF.Signature

        internal void setDefaultList(XmlNodeList xmlNodeList)
        {
            xnl = xmlNodeList;
        }

        #endregion
    }
}
