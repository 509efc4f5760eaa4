/*
 * Supplies a SignatureDescription for ECDSA with SHA-384 built on ECDsaCng, so .NET signature code
 * can create the hash, the signer and the verifier for that algorithm. The two helper classes sign
 * and verify a precomputed hash directly with the ECDsaCng key.
 */
using System;
using System.Security.Cryptography;

namespace SignatureVerifier
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class Ecdsa384SignatureDescription : SignatureDescription
    {
        public Ecdsa384SignatureDescription()
        {
            // KeyAlgorithm holds the key class as an assembly-qualified type name.
            KeyAlgorithm = typeof(ECDsaCng).AssemblyQualifiedName;
        }

        public override HashAlgorithm CreateDigest() => SHA384.Create();

        public override AsymmetricSignatureFormatter CreateFormatter(AsymmetricAlgorithm key)
        {
            ECDsaCng cng = key as ECDsaCng;
            // Only a 384-bit CNG key is accepted; a 256-bit ECDsaCng key or any key that is not
            // ECDsaCng raises InvalidOperationException.
            if (cng == null || cng.KeySize != 384)
                throw new InvalidOperationException("Requires EC key using P-384");
            return new ECDsaCngSignatureFormatter(cng);
        }

        public override AsymmetricSignatureDeformatter CreateDeformatter(AsymmetricAlgorithm key)
        {
            ECDsaCng cng = key as ECDsaCng;
            if (cng == null || cng.KeySize != 384)
                throw new InvalidOperationException("Requires EC key using P-384");
            return new ECDsaCngSignatureDeformatter(cng);
        }
    }

    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class ECDsaCngSignatureDeformatter : AsymmetricSignatureDeformatter
    {
        ECDsaCng key;

        public ECDsaCngSignatureDeformatter(ECDsaCng key) { this.key = key; }

        /// <summary>
        /// A key that is not an ECDsaCng becomes null here.
        /// </summary>
        public override void SetKey(AsymmetricAlgorithm key) => this.key = key as ECDsaCng;

        /// <summary>
        /// The hash name is ignored, because the caller hashes with the SHA-384 object from
        /// CreateDigest and passes the result in.
        /// </summary>
        public override void SetHashAlgorithm(string strName) { }

        /// <summary>
        /// rgbSignature goes straight to ECDsaCng.VerifyHash, so it must be in the concatenated
        /// r-and-s form that ECDsa uses.
        /// </summary>
        public override bool VerifySignature(byte[] rgbHash, byte[] rgbSignature) => key.VerifyHash(rgbHash, rgbSignature);
    }

    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class ECDsaCngSignatureFormatter : AsymmetricSignatureFormatter
    {
        ECDsaCng key;

        public ECDsaCngSignatureFormatter(ECDsaCng key) { this.key = key; }

        public override void SetKey(AsymmetricAlgorithm key) => this.key = key as ECDsaCng;

        public override void SetHashAlgorithm(string strName) { }

        public override byte[] CreateSignature(byte[] rgbHash) => key.SignHash(rgbHash);

    }
}
