/*
 * Resolves one ds:Reference of a signature and checks its digest while the object is being
 * constructed. Initialize reads the Id, the URI and the digest method and value, builds the listed
 * transforms, and locates and classifies the referenced node. It then runs the non-canonicalizing
 * transforms in the order listed over an XmlOutputTransform, and canonicalizes the result or takes
 * its bytes. Finally it hashes those bytes and stores the recomputed digest with a MATCH or
 * FAILURE status. External or unresolved references stop early and leave status PENDING; only an
 * unknown digest algorithm sets FAILURE before that point.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Org.BouncyCastle.X509;

namespace SignatureVerifier
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class XmlReference
    {
        public enum StatusCoincidence
        {
            PENDING = 0,
            MATCH = 1,
            FAILURE = 2
        };

        public enum Type
        {
            UNDEFINED = 0,
            INTERNAL_OBJECT = 1,
            EXTERNAL_OBJECT = 2,
            SIGN_OBJECT = 3
        };

        public XmlNode node;
        public XmlNode signatureNode;
        public string id;
        public string Prefix;
        public string uri;
        /// <summary>
        /// The URI as returned by XmlUtilities.GetIdFromLocalUri; "xpointer(/)" selects the whole
        /// document.
        /// </summary>
        public string uriOK;
        public Digest digest;
        /// <summary>
        /// Digest recomputed from the transformed content and compared against digest to set
        /// status.
        /// </summary>
        public Digest digestCMP;
        public bool detached;
        public XmlNode startPointer;
        /// <summary>
        /// The exact bytes that were hashed: canonical XML, or the bytes a Base64 transform
        /// produced when no canonicalization is listed.
        /// </summary>
        public byte[] data;
        /// <summary>
        /// Set when a Base64 transform is applied, so getMimeType reports application/octet-stream.
        /// </summary>
        public bool isData;
        public StatusCoincidence status;
        public Type internalType;
        public XmlNamespaceManager nsMgr;
        public NameSpacesUtil nsUtil;

        public XmlReference(XmlNode node, string xmlPrefix, XmlNamespaceManager xmlNsMgr, XmlNode dsSignatureNode, NameSpacesUtil util)
        {
            this.node = node;
            this.Prefix = xmlPrefix;
            this.nsMgr = xmlNsMgr;
            this.nsUtil = util;
            this.signatureNode = dsSignatureNode;
            Initialize();
        }

        public byte[] getData()
        {
            return data;
        }

        public String getFileName()
        {
            return null;
        }

        /// <summary>
        /// Fallback used when no canonicalization transform was listed: the XML_C14N_20010315 type.
        /// </summary>
        private byte[] getLastCanonicalization(XmlNodeList xnl, bool discardComments)
        {
            Canonicalization canon = new Canonicalization(Canonicalization.canonType.XML_C14N_20010315);
            return canon.DoCanonicalization(xnl);
        }

        private byte[] getLastCanonicalization(XmlNodeList xnl, bool discardComments, String lastCanon)
        {
            Canonicalization canon = new Canonicalization(lastCanon);
            return canon.DoCanonicalization(xnl);
        }

        private Digest getLastCanonicalizationDigest(XmlNodeList xnl, bool discardComments, Digest digest)
        {
            Canonicalization canon = new Canonicalization(Canonicalization.canonType.XML_C14N_20010315);
            return canon.DoCanonicalizationDigest(xnl, digest.digestAlg);
        }

        private Digest getLastCanonicalizationDigest(XmlNodeList xnl, bool discardComments, Digest digest, String lastCanon)
        {
            Canonicalization canon = new Canonicalization(lastCanon);
            return canon.DoCanonicalizationDigest(xnl, digest.digestAlg);
        }

        public String getMimeType()
        {
            if (!isData)
            {
                return null;
            }
            return "application/octet-stream";
        }

        private void Initialize()
        {
            if (node == null)
            {
                return;
            }
            XmlAttribute id = XmlUtilities.GetIDAttribute(node);
            if (id != null)
            {
                this.id = id.Value;
            }
            XmlAttribute uriAttribute = XmlUtilities.GetGenericAttribute(node, "uri");

            if ((uriAttribute != null) && (uriAttribute.Value != null))
            {
                this.uri = uriAttribute.Value;
            }
            // Prefix is prepended as is, so it must be empty or end with a colon, and nsMgr must
            // map it, or nothing is found.
            XmlNode Algorithm = node.SelectSingleNode(Prefix + "DigestMethod/@Algorithm", nsMgr);
            // A missing digest method or value leaves status PENDING and every later field unset.
            if ((Algorithm == null) || (Algorithm.Value == null))
            {
                return;
            }
            XmlNode innerText = node.SelectSingleNode(Prefix + "DigestValue", nsMgr);
            if ((innerText == null) || (innerText.InnerText == null))
            {
                return;
            }

            this.digest = XmlDigest.createDigest(Algorithm.Value, innerText.InnerText);
            // An algorithm URI missing from XmlDigest's table marks the reference failed before
            // any resolving.
            if (this.digest == null)
            {
                status = StatusCoincidence.FAILURE;
                return;
            }
            List<XmlTransform> transforms = new List<XmlTransform>();
            XmlNodeList xnl3 = node.SelectNodes(Prefix + "Transforms/" + Prefix + "Transform", nsMgr);
            if ((xnl3 != null) && (xnl3.Count != 0))
            {
                foreach (XmlNode node2 in xnl3)
                {
                    XmlTransform transform = XmlTransform.Create(node2, this);
                    if (transform == null)
                    {
                        continue;
                    }

                    transforms.Add(transform);
                }
            }
            // Without a URI attribute the content lies outside this document. The reference is
            // flagged detached and its digest is not checked here.
            if (uri == null)
            {
                internalType = Type.EXTERNAL_OBJECT;
                detached = true;
                return;
            }
            bool discardComments = true;
            bool bExternal = false;
            // Both discardComments and bExternal are outputs; their initial values are always
            // overwritten.
            this.uriOK = XmlUtilities.GetIdFromLocalUri(uri, out discardComments, out bExternal);
            if (bExternal)
            {
                internalType = Type.EXTERNAL_OBJECT;
                detached = true;
                return;
            }
            // Any value other than "xpointer(/)" is looked up as an id. The lookup tries
            // getIdXPath's false form first and the true form only if that finds nothing, and
            // takes the first hit.
            if ((uriOK == "xpointer(/)") || uriOK == "")
            {
                startPointer = node.OwnerDocument;
            }
            else
            {
                XmlNodeList xnl = node.OwnerDocument.SelectNodes(XmlUtilities.getIdXPath(uriOK, false));
                if (xnl.Count == 0)
                {
                    xnl = node.OwnerDocument.SelectNodes(XmlUtilities.getIdXPath(uriOK, true));

                }
                if (xnl.Count > 0)
                {
                    startPointer = xnl[0];
                }
            }
            // An id that matches no node leaves status PENDING and internalType UNDEFINED.
            if (startPointer == null)
            {
                return;
            }
            // Content outside the signature element becomes INTERNAL_OBJECT. Content inside it
            // stays SIGN_OBJECT unless getNodeInObject returns a node that nsUtil's checkInSignNS
            // rejects, which also makes it INTERNAL_OBJECT.
            internalType = Type.SIGN_OBJECT;
            if (XmlUtilities.XMLisAncestor(signatureNode, startPointer))
            {
                XmlNode checkIsNumeral = XmlUtilities.getNodeInObject(startPointer);

                if (checkIsNumeral != null)
                {
                    if (!this.nsUtil.checkInSignNS(checkIsNumeral))
                    {
                        internalType = Type.INTERNAL_OBJECT;
                    }
                }
            }
            else
            {
                internalType = Type.INTERNAL_OBJECT;
            }
            // The transforms start from this node list, selected from startPointer through
            // XmlUtilities.CompletePath(".").
            XmlNodeList xnl2 = startPointer.SelectNodes(XmlUtilities.CompletePath("."));
            XmlOutputTransform output = new XmlOutputTransform(xnl2);
            string lastCanon = null;
            // Canonicalization transforms do not run in sequence: only the last one listed is
            // remembered, and it is applied after every other transform.
            if (transforms.Count > 0)
            {
                foreach (XmlTransform transform in transforms)
                {
                    if (transform.canonTransform == null)
                    {
                        if (transform is XmlBase64Transform)
                        {
                            isData = true;
                        }
                        output = transform.getXmlTransform(output);
                    }
                    else
                    {
                        lastCanon = transform.canonTransform;
                    }
                }
            }
            // Example: with an enveloped-signature and an exclusive C14N transform, the filtered
            // node list is serialized with exclusive C14N. With no canonicalization listed, a node
            // list gets XML_C14N_20010315 and a Base64 result is hashed as decoded.
            Digest cmp;
            if (lastCanon != null)
            {
                data = getLastCanonicalization(output.getNodeList(), discardComments, lastCanon);
                cmp = new Digest(digest.digestAlg);
                cmp.updateBlock(data);
            }
            else
            {
                if (!output.isBuffer())
                {
                    data = getLastCanonicalization(output.getNodeList(), discardComments);
                    cmp = new Digest(digest.digestAlg);
                    cmp.updateBlock(data);
                }
                else
                {
                    data = output.getBuffer();
                    cmp = new Digest(digest.digestAlg);
                    cmp.updateBlock(data);
                }
            }
            digestCMP = cmp;
            // Only this comparison can set MATCH; every earlier exit leaves PENDING or FAILURE.
            status = digest.compare(cmp) ? StatusCoincidence.MATCH : StatusCoincidence.FAILURE;
        }

        internal void Process()
        {
        }
    }
}
