/*
 * These types track how each part of a XAdES signature verified and turn that into pass/fail
 * answers. Each XadesMatch state field folds its results through AddState, where an Error can
 * never be undone. The matchAttributes and matchData getters combine those fields through
 * evaluateMultipleState, and hasOutReferences decides which fields count. XadesSigner owns one
 * XadesMatch together with the signer certificate. Its getters hand out the match and the digests
 * stored on it, and SetMatch writes the certificate and digests into it.
 */
using System;
using System.Xml.XPath;
using System.Xml.Xsl;
using Org.BouncyCastle.X509;
namespace SignatureVerifier
{
    /// <summary>
    /// Verification outcome for one signer. The state fields start Unset and are updated through
    /// AddState, so an earlier Error persists.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class XadesMatch : SignMatch
    {
        public enum state { Unset, Ok, Error, Warning };
        /// <summary>
        /// Compared with externalReferencedObjects in matchData: data matches only when at least as
        /// many external objects were found as were referenced.
        /// </summary>
        public int externalFoundObjects = 0;
        public int externalReferencedObjects = 0;
        public state signatureCoincidence;
        public state internalObjects;
        public state externalObjects;
        public state otherObjects;
        public state specialObjects;
        /// <summary>
        /// Chooses which state fields the two getters weigh; it stays true unless a caller clears
        /// it.
        /// </summary>
        public Boolean hasOutReferences = true;

        public XadesMatch() : base()
        {
        }

        /// <summary>
        /// Maps a boolean result to Ok or Error before folding it in.
        /// </summary>
        public static void AddState(ref state oldState, bool p)
        {
            AddState(ref oldState, p ? state.Ok : state.Error);
        }

        /// <summary>
        /// Folds a new result into a running state. Error is final, Warning replaces Unset, Ok or
        /// Warning, and Ok only lifts Unset. Example: Unset then Ok gives Ok, then Warning gives
        /// Warning, then Ok leaves Warning, then Error gives Error, and nothing later changes it.
        /// </summary>
        public static void AddState(ref state oldState, state p)
        {
            if (oldState == state.Error)
            {
                return;
            }
            if (p == state.Error)
            {
                oldState = state.Error;
                return;
            }
            if (p == state.Warning)
            {
                oldState = state.Warning;
                return;
            }
            if ((p == state.Ok) && (oldState == state.Unset))
            {
                oldState = state.Ok;
                return;
            }
        }

        /// <summary>
        /// Any Error gives false. Otherwise at least one Ok or Warning gives true, and an array of
        /// only Unset values, or an empty one, gives false. Example: Ok, Unset, Warning gives true;
        /// Ok, Error gives false.
        /// </summary>
        private bool evaluateMultipleState(params state[] flags)
        {
            bool ok = false;
            bool error = false;
            bool warning = false;

            foreach (state i in flags)
            {
                if (i == state.Ok)
                {
                    ok = true;
                    continue;
                }
                else if (i == state.Warning)
                {
                    warning = true;
                    continue;
                }
                else if (i == state.Error)
                {
                    error = true;
                    continue;
                }
            }       
            if (error)
            {
                return false;
            }
            else if (ok)
            {
                return true;
            }
            else if (warning)
            {
                return true;
            }
            else
            { 
                return false;
            }
        }

        #region Miembros de XmlF.Signature.SignatureVerifier.XmlSignMatch

        public override Boolean matchAttributes
        {
            get 
            {
                // With no outside references the internal objects are left out of the attribute
                // verdict. Otherwise they join the signature and other-object states.
                if (!hasOutReferences)
                {
                    state[] flags = { signatureCoincidence, otherObjects };
                    return this.evaluateMultipleState(flags);
                }
                else
                {
                    state[] flags2 = { signatureCoincidence, internalObjects, otherObjects };
                    return this.evaluateMultipleState(flags2);
                }
            }
            set 
            {
                return;
            }
        }

        public override Boolean matchCounterSign
        {
            get { return false; }
            set { }
        }

        public override Boolean matchData
        {
            get 
            {
                // With outside references the internal objects are not weighed here; otherwise
                // they must pass along with the external and special objects. Either way, 3
                // referenced and 2 found external objects give false even when every state is Ok.
                if (hasOutReferences)
                {
                    state[] flags = { externalObjects, specialObjects };
                    bool ok = this.evaluateMultipleState(flags);
                    if (!ok)
                    {
                        return false;
                    }
                    return externalFoundObjects >= externalReferencedObjects;
                }
                else
                {
                    state[] flags2 = { internalObjects, externalObjects, specialObjects };
                    bool ok = this.evaluateMultipleState(flags2);
                    if (!ok)
                    {
                        return false;
                    }
                    return externalFoundObjects >= externalReferencedObjects;
                }
            }
            set
            {
                return;
            }
        }

        #endregion
    }

    /// <summary>
    /// Holds the signer certificate, a Cms value kept in ts, and the XadesMatch that the accessors
    /// below expose.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class XadesSigner
    {
	    public Cms ts;
	
	    private XadesMatch match = new XadesMatch();		
	
        public XadesSigner() 
        {
        }

        public X509Certificate Cert { get; set; }

	    #region

        public BaseDigest getDataDigest() { 
		    return match.dataDigest;
	    }

        public BaseDigest getExternalDigest()
        {
		    return match.dataDigestCMP;
	    }

        /// <summary>
        /// Returns the same object as getXmlMatch, typed as the SignMatch base.
        /// </summary>
        public SignMatch getMatch() { 
		    return match;
	    }

        /// <summary>
        /// Cert must be assigned first; with a null Cert this throws NullReferenceException.
        /// </summary>
        public string getSignerSubjectDN()
        {
            return this.Cert.SubjectDN.ToString();
        }

        public XadesMatch getXmlMatch() {
		    return match;
	    }

        public bool IsAttachedRevocation()
        {
            return false;
        }

	    #endregion

        /// <summary>
        /// Recreates the match only if it was cleared, then copies the current Cert into it, so
        /// Cert must be assigned before this call. This overload passes true where the other one
        /// takes integrityOK.
        /// </summary>
        internal void SetMatch(bool signatureOK, Digest digestData, Digest cmsDigest)
        {
            if (match == null)
            {
                match = new XadesMatch();
            }
            match.signerCert = Cert;
            match.matchAttributes = true;
            match.matchData = signatureOK;
            match.dataDigest = digestData;
            match.dataDigestCMP = cmsDigest;
        }

        internal void SetMatch(bool integrityOK,bool signatureOK, Digest digestData, Digest cmsDigest)
        {
            if (match == null)
            {
                match = new XadesMatch();
            }
            match.signerCert = Cert;
            match.matchAttributes = integrityOK;
            match.matchData = signatureOK;
            match.dataDigest = digestData;
            match.dataDigestCMP = cmsDigest;
        }
    }
}
