/*
 * Carries a transform's result from one step to the next, either as raw bytes or as an XML node
 * list. Setting one clears the other, and isBuffer tells callers which one to read.
 */
using System;
using System.Xml;

namespace SignatureVerifier
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class XmlOutputTransform
    {
        private XmlNodeList xnl;
        private byte[] buffer;
        /// <summary>
        /// Set only by the byte[] constructor. SetBuffer and SetXMLNodeList leave it unchanged, so
        /// it reflects how the object was built.
        /// </summary>
        private bool isBuf;

        public XmlOutputTransform()
        {
            buffer = null;
            xnl = null;
            isBuf = false;
        }

        public XmlOutputTransform(byte[] buffer)
            : this()
        {
            isBuf = true;
            SetBuffer(buffer);
        }

        public XmlOutputTransform(XmlNodeList xnl)
            : this()
        {
            SetXMLNodeList(xnl);
        }

        public byte[] getBuffer()
        {
            byte[] result = buffer;
            return buffer;
        }

        public XmlNodeList getNodeList()
        {
            XmlNodeList result = xnl;
            return xnl;
        }

        public Boolean isBuffer()
        {
            return isBuf;
        }

        public void SetBuffer(byte[] buffer)
        {
            this.buffer = buffer;
            xnl = null;
        }

        public void SetXMLNodeList(XmlNodeList xnl)
        {
            buffer = null;
            this.xnl = xnl;
        }
    }
}
