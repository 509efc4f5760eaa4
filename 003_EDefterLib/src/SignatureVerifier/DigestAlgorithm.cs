/*
 * Identifies a hash or cipher algorithm by its ASN.1 object identifier plus optional parameters.
 * Hash codes come from the dotted OID text. GetName turns the OID into a name, first through a
 * small fixed table and otherwise through BouncyCastle's DigestUtilities.
 */
using System;
using System.Collections.Generic;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;

namespace SignatureVerifier
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class DigestAlgorithm
    {
        public DerObjectIdentifier id;
        public object parameters;

        /// <summary>
        /// Shared by all instances and filled lazily on first access through MapInverse.
        /// </summary>
        private static Dictionary<String, String> mapInverse;

        private Dictionary<String, String> MapInverse
        {
            get
            {
                // The table maps OID text to names and includes cipher algorithms as well as
                // hashes.
                if (mapInverse == null)
                    mapInverse = new Dictionary<String, String>
                    {
                        {"1.3.14.3.2.26","SHA1"},
                        {"2.16.840.1.101.3.4.2.1","SHA256"},
                        {"2.16.840.1.101.3.4.2.2","SHA384"},
                        {"2.16.840.1.101.3.4.2.3","SHA512"},
                        {"1.3.36.3.2.1","RIPEMD160"},
                        {"1.2.840.113549.2.5","MD5"},
                        {"1.2.840.113549.1.9.16.3.6",  "TripleDESKeyWrap"},
                        {"1.2.840.113549.3.2",  "RC2"}, 
	                    {"1.3.14.3.2.7",  "DES"},
	                    {"1.2.840.113549.3.7",  "TripleDES"}
                    };

                return mapInverse;
            }
        }
        
        public DigestAlgorithm()
        {

        }

        public override bool Equals(object obj)
        {
            if (!(obj is DigestAlgorithm)) return false;
            else return this == (DigestAlgorithm)obj;
        }

        public DigestAlgorithm(DerObjectIdentifier id)
        {
            this.id = id;
        }

        public DigestAlgorithm(DerObjectIdentifier id, object parameters)
        {
            this.id = id;
            this.parameters = parameters;
        }

        /// <summary>
        /// The name is resolved to an OID by DigestUtilities; no parameters are set.
        /// </summary>
        public static DigestAlgorithm FromName(String algName)
        {
            return new DigestAlgorithm(DigestUtilities.GetObjectIdentifier(algName));
        }

        /// <summary>
        /// Equality here uses the == operator on the instances, while the hash code comes from the
        /// OID text.
        /// </summary>
        public class DirectEqualityComparer : IEqualityComparer<DigestAlgorithm>
        {
            public bool Equals(DigestAlgorithm x, DigestAlgorithm y)
            {
                return x == y;
            }
            public int GetHashCode(DigestAlgorithm obj)
            {
                return obj.GetHashCode();
            }
        }

        /// <summary>
        /// Two instances with the same OID text hash alike; a null id makes this throw.
        /// </summary>
        public override int GetHashCode()
        {
            return id.Id.GetHashCode();
        }

        public String GetName()
        {
            // Table names take precedence, so OID 2.16.840.1.101.3.4.2.1 returns SHA256; OIDs
            // missing from the table fall back to DigestUtilities.GetAlgorithmName.
            if (MapInverse.ContainsKey(id.Id) && MapInverse[id.Id] != null)
            {
                return MapInverse[id.Id];
            }
            else
            {
                return DigestUtilities.GetAlgorithmName(id);
            }
        }
    }
}
