/*
 * Wraps one signer of a CMS structure together with its parent Cms, a SignMatch that holds the
 * signer certificate and data digests, and lists for nested child structures and signers. Digest
 * getters choose between the parent's global digests and the match's own, based on whether the
 * parent is a timestamp. SetupChain must run before getSignerSubjectDN, because it stores the
 * signer certificate in the match. It also rebuilds extracert from several certificate sources and
 * works out a date, trying the signature timestamp token first, then the parent's timestamp info,
 * then the signing-time attribute.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.X509.Store;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Crypto.Digests;
using System.Runtime.InteropServices;

using Org.BouncyCastle.Math;
using Org.BouncyCastle.Utilities.Collections;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Esf;
using Org.BouncyCastle.Utilities.IO;
using Org.BouncyCastle.Asn1.Ocsp;
using Org.BouncyCastle.Asn1.Pkcs;

namespace SignatureVerifier
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class CmsSigner
    {
        /// <summary>
        /// Chains to the two-argument constructor, so sig, reference and match are set before the
        /// flag is stored.
        /// </summary>
        public CmsSigner(SignerInformation si,Cms cms,bool isCounterSigner) : this(si,cms)
        {
            this.isCounterSigner = isCounterSigner;
        }
        public SignerInformation sig;
        public SignMatch match = new SignMatch();
        public bool isCounterSigner;
        public X509Certificate2Collection extracert = new X509Certificate2Collection();
        public Cms reference;
        public List<Cms> cmsChilds = new List<Cms>();
        public List<CmsSigner> sinfoChilds = new List<CmsSigner>();
        public bool revocationFromCades;

        public CmsSigner(SignerInformation si,Cms cms)
        {
            sig = si;
            reference = cms;
            match = new SignMatch();
        }


        private bool digestFromGlobal()
        {
            return reference.isTs;
        }
        public BaseDigest getDataDigest()
        {
            // When the parent Cms is a timestamp, the digest is taken from the Cms level rather
            // than from this signer's match.
            if (digestFromGlobal())
            {
                return reference.GlobalCmsDigest;
            }
            else
                return match.dataDigest;
        }
        public BaseDigest getExternalDigest()
        {
            if (digestFromGlobal())
            {
                return reference.GlobalCmsDigestCMP;
            }
            else
                return match.dataDigestCMP;
        }
        public Cms getICms()
        {
            return reference;
        }

        public SignMatch getMatch()
        {
            return match;
        }


        public string getSignerSubjectDN()
        {
            // Throws NullReferenceException if match.signerCert has not been set yet, for example
            // by SetupChain.
            return match.signerCert.SubjectDN.ToString();
        }

        public DateTime? getSigningTime()
        {
            // A signer without signed attributes yields null rather than failing.
            if (sig == null || sig.SignedAttributes == null)
                return null;
            return CryptoUtils.getSigningTime(sig.SignedAttributes);
        }

        public bool IsAttachedRevocation()
        {
            return revocationFromCades;
        }

        public void SetupChain(Org.BouncyCastle.X509.X509Certificate signerCert, List<Org.BouncyCastle.X509.X509Certificate> certs)
        {
            this.match.signerCert = signerCert;
            // Certificates come from the embedded CMS, then any caller-supplied list, then the
            // back-referenced structure, in that order.
            var extraList = CryptoUtils.getAllInternalX509(reference.originalCMS, sig);
            if (certs != null && certs.Count > 0)
            {
                extraList.AddRange(certs);
            }
            if (reference.backreference != null)
            {
                extraList.AddRange(reference.backreference.Certificates);
            }
            // Clearing first keeps repeated calls from piling up duplicate certificates.
            extracert.Clear();
            foreach (var i in extraList)
            {
                extracert.Add(CryptoUtils.X509_BC2MS(i));
            }

            DateTime? date = null;

            // Only the first timestamp token is read; any parse failure leaves date null so the
            // fallbacks below apply.
            var _contenttime = CryptoUtils.getSignedData(sig.UnsignedAttributes, "timeStampToken");
            if (_contenttime != null && _contenttime.Count > 0)
            {

                try
                {
                    var tk = _contenttime[0].SignedContent;
                    var geninfo = (byte[])tk.GetContent();
                    var token = Org.BouncyCastle.Asn1.Tsp.TstInfo.GetInstance(Asn1Object.FromByteArray(geninfo));
                    date = token.GenTime.ToDateTime().ToLocalTime();
                } catch (Exception)
                {
                    date = null;
                }

            }

            if (!date.HasValue && reference.isTs)
            {
                date = reference.tinfo.GenTime.ToDateTime().ToLocalTime();
            }

            if (!date.HasValue) {
                date = CryptoUtils.getSigningTime(sig.SignedAttributes);
            }

        }
    }
}
