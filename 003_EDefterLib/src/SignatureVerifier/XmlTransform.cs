/*
 * Implements the ds:Transform steps a reference applies to its content, plus the XPath here()
 * function. Create reads a transform element's Algorithm, builds the matching subclass and binds
 * it to its reference. XmlReference then passes an XmlOutputTransform through getXmlTransform of
 * each non-canonicalizing step in turn. XmlDSigContextFunction returns a fixed node list and is
 * handed out by XmlDsigContext when an expression calls here().
 */
using System;
using System.Collections.Generic;
using System.Xml;
namespace SignatureVerifier
{
    /// <summary>
    /// Takes no arguments and always yields the node list it was given, wrapped as an XPath
    /// node-set iterator.
    /// </summary>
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

    /// <summary>
    /// One ds:Transform of a reference. A canonicalization transform only names its algorithm in
    /// canonTransform, which the reference applies last; the others change the node set or bytes.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public abstract class XmlTransform
    {
        public string canonTransform;
        protected XmlReference reference;

        internal XmlTransform()
        {
        }

        public abstract XmlOutputTransform getXmlTransform(XmlOutputTransform xnl);

        protected virtual bool Initialize(XmlNode node, XmlReference reference)
        {
            this.reference = reference;
            return true;
        }

        /// <summary>
        /// Returns the first node of the list, or null for an empty list.
        /// </summary>
        protected XmlNode getNodeList(XmlNodeList xnl)
        {
            return xnl.Count > 0 ? xnl[0] : null;
        }

        /// <summary>
        /// Null for an algorithm this verifier does not know; the reference then skips it.
        /// </summary>
        public static XmlTransform Create(XmlNode transformNode, XmlReference reference)
        {
            // The cast throws InvalidCastException when the node is not an element; a missing
            // Algorithm attribute matches no case and gives null.
            string algorithm = ((XmlElement)transformNode).GetAttribute("Algorithm");
            XmlTransform transform;
            switch (algorithm)
            {
                case "http://www.w3.org/2000/09/xmldsig#enveloped-signature":
                    transform = new XmlEnvelopedTransform();
                    break;
                case "http://www.w3.org/2000/09/xmldsig#base64":
                    transform = new XmlBase64Transform();
                    break;
                // All four canonicalization variants share one class; only the stored URI tells
                // them apart.
                case "http://www.w3.org/TR/2001/REC-xml-c14n-20010315":
                case "http://www.w3.org/TR/2001/REC-xml-c14n-20010315#WithComments":
                case "http://www.w3.org/2001/10/xml-exc-c14n#":
                case "http://www.w3.org/2001/10/xml-exc-c14n#WithComments":
                    transform = new XmlCanonTransform();
                    transform.canonTransform = algorithm;
                    break;
                default:
                    return null;
            }
            // Initialize stores the reference, which the enveloped transform needs in order to
            // find the signature node.
            transform.Initialize(transformNode, reference);
            return transform;
        }
    }

    /// <summary>
    /// Drops the signature that holds the reference, with everything under it, from the node set.
    /// </summary>
    internal class XmlEnvelopedTransform : XmlTransform
    {
        public override XmlOutputTransform getXmlTransform(XmlOutputTransform xnl)
        {
            // A byte buffer passes through untouched, since it has no nodes to filter.
            if (xnl == null || xnl.isBuffer())
            {
                return xnl;
            }
            List<XmlNode> kept = new List<XmlNode>();
            foreach (XmlNode node in xnl.getNodeList())
            {
                // An attribute is judged by the element that carries it, so the signature
                // element's own attributes are dropped with it.
                XmlNode owner = node is XmlAttribute ? ((XmlAttribute)node).OwnerElement : node;
                if (!XmlUtilities.XMLisAncestor(reference.signatureNode, owner))
                {
                    kept.Add(node);
                }
            }
            return new XmlOutputTransform(new XmlNodeListImpl(kept));
        }
    }

    internal class XmlBase64Transform : XmlTransform
    {
        internal XmlBase64Transform() : base()
        {
        }

        /// <summary>
        /// Only the first node's text is decoded and any later nodes are ignored; an empty list is
        /// returned as it came.
        /// </summary>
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
