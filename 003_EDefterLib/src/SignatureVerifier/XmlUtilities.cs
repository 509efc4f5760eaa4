/*
 * XML helpers used while checking XML signatures. They resolve same-document reference URIs to
 * ids, and ids to nodes through XPath over Id, ID or id attributes. They also build the XPath that
 * canonicalization selects, unwrap ds:Object, test ancestry and match references to nodes. Two
 * adapters let a plain node list or List<XmlNode> act as an XPathNodeIterator or an XmlNodeList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

namespace SignatureVerifier
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public static class XmlUtilities
    {
        private const string dsUri = "http://www.w3.org/2000/09/xmldsig#";

        public static bool CompareArray(byte[] a, byte[] b)
        {
            return CryptoUtils.CompareArray(a, b);
        }

        public static XmlAttribute GetIDAttribute(XmlNode node)
        {
            // Names are tried in this order and matched case-sensitively, so an attribute spelled
            // "iD" is not found.
            foreach (string name in new[] { "Id", "ID", "id" })
            {
                XmlAttribute attribute = GetGenericAttribute(node, name, false);
                if (attribute != null) return attribute;
            }
            return null;
        }

        public static XmlAttribute GetGenericAttribute(XmlNode node, string name)
        {
            return GetGenericAttribute(node, name, true);
        }

        public static XmlAttribute GetGenericAttribute(XmlNode node, string name, bool ignoreCase)
        {
            // A null node, or a node without an attribute collection such as a text node, gives
            // null.
            if (node == null || node.Attributes == null) return null;
            foreach (XmlAttribute attribute in node.Attributes)
            {
                // LocalName ignores any prefix, so wsu:Id matches "Id"; the first match in
                // document order wins.
                if (string.Equals(attribute.LocalName, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal))
                    return attribute;
            }
            return null;
        }

        public static string GetIdFromLocalUri(string uri)
        {
            bool discardComments, external;
            return GetIdFromLocalUri(uri, out discardComments, out external);
        }

        /// <summary>
        /// "" is the whole document without comments, "#xpointer(/)" the whole document with
        /// comments, "#X" and "#xpointer(id('X'))" the element with that id; anything not starting
        /// with # is external.
        /// </summary>
        public static string GetIdFromLocalUri(string uri, out bool discardComments, out bool external)
        {
            discardComments = true;
            external = false;
            // A null or empty URI means the whole document: "" is returned with discardComments
            // true and external false.
            if (string.IsNullOrEmpty(uri)) return "";
            if (!uri.StartsWith("#", StringComparison.Ordinal))
            {
                external = true;
                return uri;
            }
            string id = uri.Substring(1);
            if (id == "xpointer(/)")
            {
                // The returned id here is the text "xpointer(/)" itself, so callers must recognise
                // it.
                discardComments = false;
            }
            else if (id.StartsWith("xpointer(id(", StringComparison.Ordinal) && id.EndsWith("))", StringComparison.Ordinal))
            {
                discardComments = false;
                // For "#xpointer(id('X'))", id is "xpointer(id('X'))" of length 17; Substring(12,
                // 3) gives "'X'", and trimming quotes leaves "X".
                id = id.Substring(12, id.Length - 14).Trim('\'', '"');
            }
            return id;
        }

        /// <summary>
        /// With anyNamespace the Id attribute may carry a prefix (e.g. wsu:Id).
        /// </summary>
        public static string getIdXPath(string id, bool anyNamespace)
        {
            // The id is placed between single quotes as it is, so it must not contain an
            // apostrophe for the expression to parse.
            if (anyNamespace)
                return "//*[@*[local-name()='Id' or local-name()='ID' or local-name()='id']='" + id + "']";
            return "//*[@Id='" + id + "' or @ID='" + id + "' or @id='" + id + "']";
        }

        public static bool XMLisAncestor(XmlNode ancestor, XmlNode node)
        {
            // A node counts as its own ancestor. Attributes have no ParentNode in System.Xml, so
            // an attribute is never found under its element.
            for (XmlNode n = node; n != null; n = n.ParentNode)
            {
                if (n == ancestor) return true;
            }
            return false;
        }

        /// <summary>
        /// For a ds:Object, its first child element; any other node is returned as it is.
        /// </summary>
        public static XmlNode getNodeInObject(XmlNode node)
        {
            // A ds:Object with no element child falls through and is returned itself.
            if (node != null && node.LocalName == "Object" && node.NamespaceURI == dsUri)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    if (child.NodeType == XmlNodeType.Element) return child;
                }
            }
            return node;
        }

        /// <summary>
        /// XPath of the node set under path: the nodes themselves, their attributes and namespace
        /// nodes.
        /// </summary>
        public static string CompletePath(string path)
        {
            // CompletePath(".") gives "(./descendant-or-self::node() | .//@* | .//namespace::*)";
            // since // includes the node itself, its own attributes are included.
            return "(" + path + "/descendant-or-self::node() | " + path + "//@* | " + path + "//namespace::*)";
        }

        public static string GetPrefix(List<NameSpacesUtil.NameSpaceInfo> nsList, string uri)
        {
            foreach (NameSpacesUtil.NameSpaceInfo ns in nsList)
            {
                // The first entry with that URI wins; an unknown URI gives "", the same as a match
                // with an empty name.
                if (ns.URI == uri) return ns.name;
            }
            return "";
        }

        public static XmlNode getNode4Uri(string uri, XmlDocument doc)
        {
            // An external URI is used as an id unchanged, and "" searches for an empty id value,
            // so neither finds the document itself.
            return doc.SelectSingleNode(getIdXPath(GetIdFromLocalUri(uri), true));
        }

        /// <summary>
        /// The reference that points at node, taken out of references when remove is set.
        /// </summary>
        public static XmlReference GetReferenceForNode(XmlNode node, List<XmlReference> references, bool remove)
        {
            // startPointer is compared by reference, and only the first matching reference is
            // removed.
            XmlReference found = references.Find(r => r.startPointer == node);
            if (found != null && remove) references.Remove(found);
            return found;
        }
    }

    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class XPathNodeIteratorNodeList : XPathNodeIterator
    {
        private readonly XmlNodeList list;
        /// <summary>
        /// Starts before the first node, so Current is only valid after MoveNext has returned true.
        /// </summary>
        private int position = -1;

        public XPathNodeIteratorNodeList(XmlNodeList list)
        {
            this.list = list;
        }

        public override XPathNodeIterator Clone()
        {
            XPathNodeIteratorNodeList clone = new XPathNodeIteratorNodeList(list);
            // The clone shares the list but keeps its own position, so it continues from the same
            // node independently.
            clone.position = position;
            return clone;
        }

        public override XPathNavigator Current
        {
            get { return list[position].CreateNavigator(); }
        }

        public override int CurrentPosition
        {
            // XPath positions are 1-based, one ahead of the index.
            get { return position + 1; }
        }

        public override bool MoveNext()
        {
            // A null list behaves as empty.
            if (list == null || position + 1 >= list.Count) return false;
            position++;
            return true;
        }
    }

    /// <summary>
    /// A node list built by a transform, for XmlOutputTransform.
    /// </summary>
    internal class XmlNodeListImpl : XmlNodeList
    {
        /// <summary>
        /// The caller's list is kept by reference, not copied, so later changes to it show through
        /// this node list.
        /// </summary>
        private readonly List<XmlNode> nodes;

        public XmlNodeListImpl(List<XmlNode> nodes)
        {
            this.nodes = nodes;
        }

        public override int Count
        {
            get { return nodes.Count; }
        }

        public override XmlNode Item(int index)
        {
            // An index out of range gives null instead of throwing, as XmlNodeList.Item does.
            return index >= 0 && index < nodes.Count ? nodes[index] : null;
        }

        public override IEnumerator GetEnumerator()
        {
            return nodes.GetEnumerator();
        }
    }
}
