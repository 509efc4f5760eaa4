/*
 * Collects the namespace declarations of an XML document and sorts those belonging to signature
 * standards into per-standard lists. searchNameSpaces walks the tree and records each xmlns
 * declaration together with the element path where it appears. AddDsNameSpaces registers every
 * recorded declaration with an XmlNamespaceManager, giving generated prefixes to empty or repeated
 * ones. It then files the XML-DSig, XAdES, OASIS DSS and WS-Security declarations into
 * signatureNS, extensionNS, oasisNS and wsseNS. checkInSignNS tells whether a node belongs to any
 * of those four namespaces.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace SignatureVerifier
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class NameSpacesUtil
    {
        public class NameSpaceInfo
        {
            /// <summary>
            /// Slash-separated element names from the root down to the declaring element, for
            /// example /a/b for a declaration on element b under root a.
            /// </summary>
            public String path;
            public String URI;
            /// <summary>
            /// The declared prefix, which is empty for a default namespace; AddDsNameSpaces may
            /// overwrite it with a generated prefix.
            /// </summary>
            public String name;
            public XmlAttribute reference;

            public NameSpaceInfo()
            {

            }

            public NameSpaceInfo(String path, String URL, String name, XmlAttribute reference)
            {
                this.path = path;
                this.URI = URL;
                this.name = name;
                this.reference = reference;
            }
        }
        
        public List<NameSpaceInfo> signatureNS = new List<NameSpaceInfo>();
        public List<NameSpaceInfo> extensionNS = new List<NameSpaceInfo>();
        public List<NameSpaceInfo> oasisNS = new List<NameSpaceInfo>();
        public List<NameSpaceInfo> wsseNS = new List<NameSpaceInfo>();

        public enum NsType
        {
            XMLDSig = 1,
            XAdES = 2,
            Oasis = 3,
            WSSE = 4
        }

        public const String wsseUri = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";

        public struct NsDef
        {
            public NsType nsType;
        }

        /// <summary>
        /// The four namespace URIs treated as signature-related, each tagged with its standard.
        /// </summary>
        static Dictionary<String, NsDef> validURIs = new Dictionary<string, NsDef>()
        {
            {"http://www.w3.org/2000/09/xmldsig#", new NsDef() { nsType = NsType.XMLDSig }},
            {"http://uri.etsi.org/01903/v1.3.2#", new NsDef() { nsType = NsType.XAdES }},
            {"urn:oasis:names:tc:dss:1.0:core:schema", new NsDef() { nsType = NsType.Oasis }},
            {wsseUri, new NsDef() { nsType = NsType.WSSE }}
        };

        public void AddDsNameSpaces(XmlNamespaceManager nsMgr, List<NameSpaceInfo> nsList)
        {
            cleanNameSpaces();
            int virtual_ns = 0;
            List<String> generated = new List<String>();

            foreach (NameSpaceInfo ns in nsList)
            {
                // A default namespace or an already registered prefix gets a generated name, so
                // the manager can hold every URI; two declarations with prefix ds become ds and
                // then xs_ns_virtual_0.
                if (generated.Contains(ns.name) || ns.name=="")
                {
                    string virtual_name = "xs_ns_virtual_" + virtual_ns.ToString();
                    virtual_ns++;
                    // The new prefix is written back into the NameSpaceInfo, so callers see the
                    // prefix that was actually registered.
                    ns.name = virtual_name;
                    nsMgr.AddNamespace(ns.name, ns.URI);
                }
                else
                {
                    nsMgr.AddNamespace(ns.name, ns.URI);
                    generated.Add(ns.name);
                }
                // Every declaration is registered with the manager first, but only the four
                // recognised URIs are filed into lists.
                if (!isValidDSNameSpaceURI(ns.URI)) continue;

                updateNameSpaces(ns);
            }
        }

        internal bool checkInSignNS(XmlNode nodeInObject)
        {
            if (nodeInObject == null)
                return false;
            else
                if (validURIs.ContainsKey(nodeInObject.NamespaceURI))
                    return true;
                else
                    return false;
        }

        private void cleanNameSpaces()
        {
            signatureNS.Clear();
            extensionNS.Clear();
            oasisNS.Clear();
        }

        private bool isValidDSNameSpaceURI(string p)
        {
            if (validURIs.ContainsKey(p))
                return true;
            else
                return false;
        }

        public List<NameSpaceInfo> searchNameSpaces(XmlDocument contentXML)
        {
            XmlNode node = contentXML.DocumentElement;
            List<NameSpaceInfo> res = new List<NameSpaceInfo>();

            searchNSRecursive(node, "", res);
          return res;
        }

        private void searchNSRecursive(XmlNode node, String path, List<NameSpaceInfo> ns)
        {
            if (node.NodeType == XmlNodeType.Element)
            {
                // Both prefixed declarations such as xmlns:p and the plain default xmlns attribute
                // are recorded; the default one is stored with an empty name.
                foreach (XmlAttribute test in node.Attributes)
                {
                    if (test.Prefix == "xmlns" || (test.Prefix == "" && test.LocalName=="xmlns"))
                    {
                        ns.Add(new NameSpaceInfo(path + "/" + node.Name, test.Value, 
                          (test.LocalName == "xmlns" ? "" : test.LocalName), test));
                    }
                }
            }
            // Children receive the path that includes this element, while non-element nodes such
            // as text pass the path on unchanged.
            if (node.NodeType == XmlNodeType.Element)
            {
                path = path + "/" + node.Name;
            }
            foreach (XmlNode nchild in node.ChildNodes)
            {
                if (nchild.NodeType == XmlNodeType.Attribute && node.NodeType == XmlNodeType.Element)
                    continue;
                searchNSRecursive(nchild, path, ns);
            }
        }

        private void updateNameSpaces(NameSpaceInfo ns)
        {
             if (validURIs.ContainsKey(ns.URI))
             {
                 // Each recognised URI goes into exactly one list, chosen by its tag.
                 switch (validURIs[ns.URI].nsType)
                 {
                     case NsType.XMLDSig:
                         signatureNS.Add(ns); break;
                     case NsType.XAdES:
                         extensionNS.Add(ns); break;
                     case NsType.Oasis:
                         oasisNS.Add(ns); break;
                    case NsType.WSSE:
                         wsseNS.Add(ns); break;
                     default:
                         break;
                 }
             }
        }
    }
}
