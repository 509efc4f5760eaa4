/*
 * Keeps one running digest per distinct algorithm and maps any number of caller-supplied keys onto
 * those digests, so a stream is hashed once per algorithm however many references need it. Keys
 * are registered with addDigest, and updateBlock feeds the data to every distinct digest.
 * Afterwards the indexer or the enumerator yields the digest tied to each key. FileDigestReference
 * uses the group this way, keyed by its DigestReference entries.
 */
using System.Collections.Generic;
using Org.BouncyCastle.Asn1;

namespace SignatureVerifier
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class DigestsGroup<DigestLinkType> : IEnumerable<KeyValuePair<DigestLinkType,BaseDigest>>
    {
        public BaseDigest this[DigestLinkType index]
        {
            get 
            {

                // An unknown key gives null rather than throwing.
                if (!dic.ContainsKey(index)) return null;
                else
                    return dic[index];
            }
        }


        /// <summary>
        /// The distinct digests, at most one per OID text; these are the ones updateBlock feeds.
        /// </summary>
        private List<BaseDigest> listDigests;
        /// <summary>
        /// Maps each key to its digest; several keys may point at the same digest object in
        /// listDigests.
        /// </summary>
        private Dictionary<DigestLinkType, BaseDigest> dic;

        public DigestsGroup()
        {

        }

        public void addDigest(DigestLinkType reference, DerObjectIdentifier algorithm)
        {
            this.addDigest(reference, new DigestAlgorithm(algorithm));
        }

        public void addDigest(DigestLinkType reference, DigestAlgorithm algorithm)
        {
            // Reusing an existing digest lets references with the same algorithm share one hashing
            // pass; adding keys r1 and r2, both with SHA256, leaves one digest in the list and two
            // entries in the map.
            BaseDigest digest = getDigest(algorithm);
            if (digest == null)
            {
                digest = new Digest(algorithm);
                listDigests.Add(digest);
            }
            addDigestFinale(reference, digest);
        }

        /// <summary>
        /// The digest is added to the list only when none with its algorithm exists yet; otherwise the existing one is reused.
        /// </summary>
        public void addDigest(DigestLinkType reference, BaseDigest digest)
        {
            BaseDigest existing = getDigest(digest.digestAlg);
            if (existing == null)
            {
                listDigests.Add(digest);
            }
            else digest = existing;
            addDigestFinale(reference, digest);
        }

        private void addDigestFinale(DigestLinkType reference, BaseDigest digest)
        {
            if (dic == null) dic = new Dictionary<DigestLinkType, BaseDigest>();
            // A key that is already present keeps its first digest, and later registrations for it
            // are ignored.
            if (dic.ContainsKey(reference)) return;
            else dic.Add(reference, digest);
        }

        private BaseDigest getDigest(DigestAlgorithm digest)
        {
            // The list is created here on first lookup; every addDigest overload passes through
            // this method before adding to the list.
            if (listDigests == null) listDigests = new List<BaseDigest>();
            {
                foreach (BaseDigest e in listDigests)
                {
                    // Matching is by OID text only, so parameters do not tell digests apart.
                    if (e.digestAlg.id.Id != digest.id.Id) continue;
                    else
                        return e;
                }
                return null;
            }
        }

        public IEnumerator<KeyValuePair<DigestLinkType, BaseDigest>> GetEnumerator()
        {
            // Pairs come in the dictionary's order, and a digest shared by several keys appears
            // once for each key.
            foreach (KeyValuePair<DigestLinkType, BaseDigest> pair in dic)
            {
                yield return pair;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void updateBlock(byte[] data)
        {
            // Each distinct digest is fed once, however many keys share it.
            foreach (BaseDigest digest in listDigests)
            {
                digest.updateBlock(data);
            }
        }

        public void updateBlock(byte[] data, int pos, int len)
        {
            foreach (BaseDigest digest in listDigests)
            {
                digest.updateBlock(data, pos, len);
            }
        }
    }
}
