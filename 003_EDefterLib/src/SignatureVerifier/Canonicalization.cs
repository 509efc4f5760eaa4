/*
 * Turns a canonicalization algorithm URI into a .NET XML-DSig transform, runs a node list through
 * it into a byte array, and can hash that output as a Digest. The URI is stored unchecked when the
 * object is built and is only matched when a canonicalization runs. Inclusive and exclusive C14N
 * are supported, each with or without comments.
 */
using System;
using System.IO;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace SignatureVerifier
{
    /// <summary>
    /// Canonical form (inclusive or exclusive C14N, with or without comments) of a node set, and
    /// its digest.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class Canonicalization
    {
        public enum canonType
        {
            XML_C14N_20010315
        }

        private readonly string algorithmUri;

        /// <summary>
        /// The type argument is ignored: this always means inclusive C14N without comments.
        /// </summary>
        public Canonicalization(canonType type)
            : this("http://www.w3.org/TR/2001/REC-xml-c14n-20010315")
        {
        }

        public Canonicalization(string algorithmUri)
        {
            this.algorithmUri = algorithmUri;
        }

        /// <summary>
        /// The node must be an XmlElement, or the cast throws; a missing Algorithm attribute gives
        /// "", which later fails in CreateTransform.
        /// </summary>
        public Canonicalization(XmlNode canonicalizationMethod)
            : this(((XmlElement)canonicalizationMethod).GetAttribute("Algorithm"))
        {
        }

        private Transform CreateTransform()
        {
            // Only the exact suffix counts, so ".../xml-exc-c14n#WithComments" gives an exclusive
            // transform that keeps comments.
            bool withComments = algorithmUri.EndsWith("#WithComments", StringComparison.Ordinal);
            if (algorithmUri.StartsWith("http://www.w3.org/2001/10/xml-exc-c14n#", StringComparison.Ordinal))
            {
                return new XmlDsigExcC14NTransform(withComments);
            }
            if (algorithmUri.StartsWith("http://www.w3.org/TR/2001/REC-xml-c14n-20010315", StringComparison.Ordinal))
            {
                return new XmlDsigC14NTransform(withComments);
            }
            // Any other URI, including "", fails here, at the first canonicalization rather than
            // in the constructor.
            throw new NotSupportedException("Canonicalization " + algorithmUri);
        }

        public byte[] DoCanonicalization(XmlNodeList nodes)
        {
            Transform transform = CreateTransform();
            transform.LoadInput(nodes);
            // The transform is asked for its result as a Stream, which is copied out whole before
            // both streams are disposed.
            using (Stream output = (Stream)transform.GetOutput(typeof(Stream)))
            using (MemoryStream buffer = new MemoryStream())
            {
                output.CopyTo(buffer);
                return buffer.ToArray();
            }
        }

        public Digest DoCanonicalizationDigest(XmlNodeList nodes, DigestAlgorithm algorithm)
        {
            return Digest.FromData(algorithm, DoCanonicalization(nodes));
        }

        public Digest DoCanonicalizationDigest(XmlNode node, DigestAlgorithm algorithm)
        {
            // With "." the selected set is the node, its descendants, their attributes and their
            // namespace nodes, so the node itself is part of the canonical output.
            return DoCanonicalizationDigest(node.SelectNodes(XmlUtilities.CompletePath(".")), algorithm);
        }
    }
}
