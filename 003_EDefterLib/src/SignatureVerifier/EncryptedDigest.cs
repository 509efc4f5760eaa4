/*
 * Represents the hash recovered from a signature value, so it can be compared with a hash computed
 * over the signed data. For RSA keys, CreateFromEncrypted decrypts the signature with PKCS#1
 * padding, parses the DigestInfo and keeps the hash bytes, which leaves the object extractable
 * like a Digest. For other keys the signature and the key are stored, and the hash cannot be read
 * out. In that case compare checks the other digest's hash against the stored signature with
 * NONEwithDSA.
 */
using System;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Crypto.Parameters;

namespace SignatureVerifier
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class EncryptedDigest : BaseDigest
    {
        private AsymmetricKeyParameter key;
        private byte[] encryptedData;

        public override DigestAlgorithm digestAlg
        {
            get
            {
                return algorithm;
            }
        }

        public override bool isExtractable
        {
            get
            {
                return extractState;
            }
        }
        /// <summary>
        /// Starts true; CreateFromEncrypted sets it to false for keys that are not RSA, and
        /// resetCalculation sets it back to true.
        /// </summary>
        private bool extractState = true;

        public EncryptedDigest(DerObjectIdentifier idAlgorithm)
        {
            algorithm = new DigestAlgorithm(idAlgorithm);
        }

        public override bool compare(BaseDigest digest)
        {
            if (!digest.isExtractable)
            {
                // Two digests that are both not extractable have no hash to compare, so this case
                // throws.
                if (!isExtractable) throw new Exception("No se pueden comparar dos hash inextraibles");
                return digest.compare(this);
            }
            else
            {
                if (algorithm.id.Id != digest.digestAlg.id.Id) return false;
                if (isExtractable)
                {
                    Byte[] a, b;
                    a = getHash();
                    if (a == null) return false;

                    b = digest.getHash();
                    if (b == null) return false;

                    return XmlUtilities.CompareArray(a, b);
                }
                else
                {
                    // Without a readable hash, only a DSA public key can verify; the other
                    // digest's hash is passed as the message to NONEwithDSA, which checks it
                    // without hashing again.
                    if(!(key is DsaPublicKeyParameters))
                        throw new Exception("Unknown Key type");
                    ISigner signer = SignerUtilities.GetSigner("NONEwithDSA");
                    byte[] Pa;
                    Pa = digest.getHash();
                    signer.Init(false, key);
                    signer.BlockUpdate(Pa, 0, Pa.Length);
                    return signer.VerifySignature(encryptedData);
                }
            }
        }

        public static EncryptedDigest CreateFromEncrypted(DerObjectIdentifier digestAlgorithm, AsymmetricKeyParameter key, Byte[] encryptedData)
        {
            EncryptedDigest o = new EncryptedDigest(digestAlgorithm);
            // Any key that is not RSA is kept for verification later in compare instead of being
            // used to decrypt.
            if (!(key is Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters))
            {
                o.extractState = false;
                o.key = key;
                o.encryptedData = encryptedData;
                return o;
            }

            // Decrypting with the public key reverses the RSA signature operation and leaves the
            // PKCS#1 DigestInfo.
            IBufferedCipher c = CipherUtilities.GetCipher("RSA//PKCS1Padding");
            c.Init(false, key);
            byte[] result = c.DoFinal(encryptedData);

            DigestInfo di = DigestInfo.GetInstance(Asn1Object.FromByteArray(result));

            // Re-encoding the parsed DigestInfo must give exactly as many bytes as were decrypted;
            // extra trailing bytes raise an exception.
            if (di.GetEncoded().Length != result.Length)
                throw new Exception("malformed RSA signature");

            // The OID inside the DigestInfo is checked against the one given to
            // CreateFromEncrypted, and a mismatch throws before any hash is stored.
            if (o.algorithm==null)
            {
                o.algorithm.id = di.AlgorithmID.ObjectID;
            }
            else
                if (o.algorithm.id.Id != di.AlgorithmID.ObjectID.Id)
                    throw new Exception("malformed RSA signature");
            o.result =  di.GetDigest();
            return o;
        }

        public override byte[] getHash()
        {
            // Finalizes lazily in the same way as Digest.getHash: the running tool is finished
            // once, and the cached bytes are returned after that.
            if (result==null && digestTool!=null)
            {
                this.result = new byte[digestTool.GetDigestSize()];
                digestTool.DoFinal(result, 0);
            }
            return this.result;
        }

        public override void resetCalculation()
        {
            // Restores extractability after the base reset, so a reused instance is treated as a
            // plain hash again.
            base.resetCalculation();
            extractState = true;
        }
    }
}
