/*
 * Helper routines for verifying CMS/CAdES signatures with BouncyCastle: finding the signer
 * certificate, reading signed and unsigned attributes, mapping digest and algorithm names to and
 * from OIDs, and converting certificates between BouncyCastle and .NET. FindX509 builds on
 * getAllInternalX509, which merges the SignedData certificate set with the certificateValues
 * unsigned attribute read by obtainCertificateValues. Attribute readers such as getMessageDigest,
 * getSigningTime and getSignedData all go through getAttributes, which turns attribute names into
 * OIDs with the nested OID class, so a name must appear in OID.getDOI before it can be read. The
 * class has no fields; every method is static and works only on its arguments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Esf;
using Org.BouncyCastle.Asn1.Ess;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Digests;

#pragma warning disable CS1591
namespace SignatureVerifier
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public static class CryptoUtils
    {
        // BouncyX509Certificate and BouncySigner Utils

        public static bool CompareArray(byte[] a, byte[] b)
        {
            // A null on either side counts as a mismatch, so two null arrays also compare as
            // false.
            if (a == null || b == null)
            {
                return false;
            }
            // Checking the lengths first keeps the loop below inside both arrays.
            if (a.Length != b.Length)
            {
                return false;
            }
            // The loop stops at the first differing byte, so the time taken depends on where the
            // arrays first differ.
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Two certificates count as the same when their optional unique IDs, serial number,
        /// subject and issuer names and public key all match. Other fields, such as validity or
        /// extensions, are not compared.
        /// </summary>
        public  static bool compareCerts(Org.BouncyCastle.X509.X509Certificate cert, Org.BouncyCastle.X509.X509Certificate cert2)
        {
            // Comparing UniqueIds
            if ((cert.SubjectUniqueID == null && cert2.SubjectUniqueID != null)
                || (cert.SubjectUniqueID != null && cert2.SubjectUniqueID == null))
            {
                return false;
            }
            if (cert.SubjectUniqueID != null && !cert.SubjectUniqueID.Equals(cert2.SubjectUniqueID))
            {
                return false;
            }
            if ((cert.IssuerUniqueID == null && cert2.IssuerUniqueID != null)
                || (cert.IssuerUniqueID != null && cert2.IssuerUniqueID == null))
            {
                return false;
            }
            if (cert.IssuerUniqueID != null && !cert.IssuerUniqueID.Equals(cert2.IssuerUniqueID))
            {
                return false;
            }

            if (!cert.SerialNumber.Equals(cert2.SerialNumber))
            {
                return false;
            }
            // Passing true to Equivalent makes the order of the name's RDNs matter, so the same
            // attributes in a different order count as different names.
            if (!cert.SubjectDN.Equivalent(cert2.SubjectDN, true))
            {
                return false;
            }
            if (!cert.IssuerDN.Equivalent(cert2.IssuerDN, true))
            {
                return false;
            }
            if (!cert.GetPublicKey().Equals(cert2.GetPublicKey()))
            {
                return false;
            }
            return true;

        } // compareCerts.

        /// <summary>
        /// Returns the certificate that matches the signer's identifier, but only when exactly one
        /// candidate matches. No match or several matches give null.
        /// </summary>
        public static Org.BouncyCastle.X509.X509Certificate FindX509(Org.BouncyCastle.Cms.CmsSignedData cms, Org.BouncyCastle.Cms.SignerInformation si)
        {
            // Candidates come from the SignedData certificate set and from the certificateValues
            // unsigned attribute. Duplicates are not removed, so a certificate found in both
            // places can match twice.
            List<Org.BouncyCastle.X509.X509Certificate> all = getAllInternalX509(cms, si);

            //Recopilación de todos los certificados que pueden usarse como posibles certificados firmantes.
            ArrayList allList = new ArrayList();
            foreach (Org.BouncyCastle.X509.X509Certificate c in all)
            {
                allList.Add(c);
            }

            // The list is wrapped in a collection store so that SignerID, which acts as a
            // certificate selector, can be run against it with GetMatches.
            Org.BouncyCastle.X509.Store.IX509Store allStore = Org.BouncyCastle.X509.Store.X509StoreFactory.Create("Certificate/Collection", new Org.BouncyCastle.X509.Store.X509CollectionStoreParameters(allList));

            if (si.SignerID != null)
            {
                System.Collections.ICollection certMatches = allStore.GetMatches(si.SignerID);
                // With two or more matches the signer is ambiguous, and the code falls through to
                // return null.
                if (certMatches.Count == 1) //Solo si hay coincidencia exacta al firmante
                {
                    // The loop only pulls out the single element; it returns on its first pass.
                    foreach (Org.BouncyCastle.X509.X509Certificate c in certMatches) //Devolvemos el certificado coincidente
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Generate Digest
        /// Función para generar el resúmen dado un algoritmo.
        /// </summary>
        /// <param name="digestAlg">Algoritmo de resúmen (M$ o BC)</param>
        /// <returns></returns>
        public static Org.BouncyCastle.Crypto.IDigest GenerateDigest(string digestAlg)
        {
            // The match is exact and case-sensitive. SHA-1 and SHA-256 accept both the hyphenated
            // and plain spellings, while SHA-224, SHA-384 and SHA-512 accept only the hyphenated
            // form. A new digest object is created on every call, so callers never share one.
            switch (digestAlg)
            {
                case "GOST3411": return new Gost3411Digest();

                case "MD2": return new MD2Digest();

                case "MD4": return new MD4Digest();

                case "MD5": return new MD5Digest();

                case "RIPEMD128": return new RipeMD128Digest();

                case "RIPEMD160": return new RipeMD160Digest();

                case "RIPEMD256": return new RipeMD256Digest();

                case "RIPEMD320": return new RipeMD320Digest();

                case "SHA-1":
                case "SHA1":
                    return new Sha1Digest();

                case "SHA-224": return new Sha224Digest();

                case "SHA256":
                case "SHA-256":
                    return new Sha256Digest();

                case "SHA-384": return new Sha384Digest();

                case "SHA-512": return new Sha512Digest();

                case "TIGER": return new TigerDigest();

                case "WHIRLPOOL": return new WhirlpoolDigest();

                default:
                    // Any name not listed, including a lower-case spelling such as "sha1", throws
                    // a CryptoException.
                    throw new Org.BouncyCastle.Crypto.CryptoException("Algoritmo inválido");
            }
        } // GenerateDigest.

        /// <summary>
        /// Returns the certificate set of the SignedData followed by any certificates carried in
        /// the signer's certificateValues attribute, in that order.
        /// </summary>
        public static List<Org.BouncyCastle.X509.X509Certificate> getAllInternalX509(Org.BouncyCastle.Cms.CmsSignedData cms, Org.BouncyCastle.Cms.SignerInformation si)
        {
            Org.BouncyCastle.X509.Store.IX509Store certsInt = cms.GetCertificates("Collection");
            List<Org.BouncyCastle.X509.X509Certificate> all = new List<Org.BouncyCastle.X509.X509Certificate>();
            // With no certificate store the method returns an empty list at once, and
            // certificateValues is not read.
            if (certsInt == null)
            {
                return all;
            }

            // A null selector passed to GetMatches selects every certificate in the store.
            foreach (Org.BouncyCastle.X509.X509Certificate c in certsInt.GetMatches(null))
            {
                all.Add(c);
            }
            List<Org.BouncyCastle.X509.X509Certificate> certs = obtainCertificateValues(si);
            for (int i = 0; i < certs.Count; i++)
            {
                all.Add(certs[i]);
            }
            return all;
        } // getAllInternalX509.

        /// <summary>
        /// Returns every value of the attribute named by typeToken, for example "signingTime", as a
        /// list. It returns null, never an empty list, when the table is null, the attribute is
        /// absent, or it has no values.
        /// </summary>
        public static List<Asn1Encodable> getAttributes(Org.BouncyCastle.Asn1.Cms.AttributeTable aTable, string typeToken)
        {
            if (aTable == null)
            {
                return null;
            }
            // The attribute name is resolved to its OID through OID.getDOI, and that OID is the
            // dictionary key.
            Org.BouncyCastle.Asn1.Cms.Attribute attr = (Org.BouncyCastle.Asn1.Cms.Attribute)aTable.ToDictionary()[CryptoUtils.OID.getDOI(typeToken)];
            if (attr == null)
            {
                return null;
            }
            Asn1Set aSet = attr.AttrValues;
            List<Asn1Encodable> list = null;
            if (aSet == null)
            {
                return null;
            }
            else
            {
                list = new List<Asn1Encodable>();
                for (int i = 0; i < aSet.Count; i++)
                {
                    list.Add(aSet[i]);
                }
                // An empty value set is reported the same way as a missing attribute, so callers
                // only need to test for null.
                if (list.Count == 0)
                {
                    return null;
                }
            }
            return list;
        } // getAttributes.

        /// <summary>
        /// Reverse of getDigestOid for the two digests it knows. For example,
        /// "2.16.840.1.101.3.4.2.1" maps to "SHA-256", a spelling GenerateDigest accepts. Any other
        /// OID throws.
        /// </summary>
        public static string getDigestName(string digestAlg)
        {
            switch (digestAlg)
            {

                case "1.3.14.3.2.26":
                    return "SHA1";

                case "2.16.840.1.101.3.4.2.1":
                    return "SHA-256";

                default:
                    throw new Org.BouncyCastle.Crypto.CryptoException("OID inválido");
            }
        }

        public static string getDigestOid(string digestAlg)
        {
            // SHA-1 and SHA-256 are answered directly in both spellings. Any other name is passed
            // on to BouncyCastle's DigestUtilities.
            switch (digestAlg)
            {
                case "SHA1":
                case "SHA-1":
                    return "1.3.14.3.2.26";

                case "SHA256":
                case "SHA-256":
                    return "2.16.840.1.101.3.4.2.1";

                default:
                    // Any failure from the library lookup, such as an unknown name, is turned into
                    // the same CryptoException used elsewhere in this class.
                    try
                    {
                        return Org.BouncyCastle.Security.DigestUtilities.GetObjectIdentifier(digestAlg).Id;
                    }
                    catch
                    {
                        throw new Org.BouncyCastle.Crypto.CryptoException("Algoritmo inválido");
                    }
            }
        }

        /// <summary>
        /// Note the argument order: the digest comes first and the cipher second, but they are
        /// joined as cipher/digest. For example, ("SHA1", "RSA") becomes "RSA/SHA1" and then
        /// "1.3.14.3.2.29".
        /// </summary>
        public static string getEncDigestOid(string digestAlg, string cipherAlg)
        {
            return getEncDigestOid(cipherAlg + "/" + digestAlg);
        }

        public static string getEncDigestOid(string encAlg)
        {
            // Only the listed combined names are known. DSA is accepted only with the spelling
            // "SHA1", so "DSA/SHA-1" throws.
            switch (encAlg)
            {
                case "RSA/SHA-1":
                case "RSA/SHA1":
                    return "1.3.14.3.2.29";

                case "DSA/SHA1":
                    return "1.3.14.3.2.27";

                default:
                    throw new Org.BouncyCastle.Crypto.CryptoException("Algoritmo inválido");
            }
        }

        public static string getEncryptionOid(string encAlg)
        {
            // RSA is the only encryption algorithm mapped; every other name throws.
            switch (encAlg)
            {
                case "RSA":
                    return "1.2.840.113549.1.1.1";

                default:
                    throw new Org.BouncyCastle.Crypto.CryptoException("Algoritmo inválido");
            }
        }

        /// <summary>
        /// Returns the parsed ASN.1 value of the certificate extension with the given dotted OID,
        /// or null when the certificate is null or the extension is absent.
        /// </summary>
        public static Asn1Object GetExtensionValue(Org.BouncyCastle.X509.X509Certificate cert, string oid)
        {
            if (cert == null)
            {
                return null;
            }
            // The library returns the extension's OCTET STRING wrapper, so its contents are read
            // and parsed again to get the actual extension value.
            Asn1OctetString asn1Octs = cert.GetExtensionValue(new DerObjectIdentifier(oid));
            if (asn1Octs == null)
            {
                return null;
            }
            byte[] octets = asn1Octs.GetOctets();
            if (octets == null)
            {
                return null;
            }
            // Only the first ASN.1 object in the octets is read and returned.
            return new Asn1InputStream(octets).ReadObject();
        } // GetExtensionValue.

        public static byte[] getMessageDigest(Org.BouncyCastle.Asn1.Cms.AttributeTable aTable)
        {
            List<Asn1Encodable> s = getAttributes(aTable, "messageDigest");
            // getAttributes returns null rather than an empty list when the attribute is
            // missing.
            if (s == null || s.Count == 0)
            {
                return null;
            }
            // Only the first value is used, and the cast requires it to be an OCTET STRING.
            return ((Asn1OctetString)s[0]).GetOctets();
        } // getMessageDigest.

        /// <summary>
        /// Parses each value of the attribute named by typeToken, for example "timeStampToken", as
        /// its own CMS SignedData. It returns null when the table or the attribute is missing.
        /// </summary>
        public static List<Org.BouncyCastle.Cms.CmsSignedData> getSignedData(Org.BouncyCastle.Asn1.Cms.AttributeTable aTable, string typeToken)
        {
            if (aTable == null)
            {
                return null;
            }

            List<Asn1Encodable> signedDataList = getAttributes(aTable, typeToken);
            if (signedDataList == null)
            {
                return null;
            }

            List<Org.BouncyCastle.Cms.CmsSignedData> cmsSdList = new List<Org.BouncyCastle.Cms.CmsSignedData>();

            foreach (Asn1Encodable sd in signedDataList)
            {
                // Each value is DER-encoded again and parsed as a whole SignedData structure.
                // There is no catch here, so a value that fails to parse makes the whole call
                // throw.
                cmsSdList.Add(new Org.BouncyCastle.Cms.CmsSignedData(sd.GetEncoded()));
            }
            return cmsSdList;
        }

        /// <summary>
        /// CADES-BES Signature (signingCertificate).
        /// </summary>
        /// <returns>An ASN.1 object of type SigningCertificate.</returns>
        public static SigningCertificate getSigningCertificate(Org.BouncyCastle.Asn1.Cms.AttributeTable aTable)
        {
            // Only the first value of the attribute is read.
            List<Asn1Encodable> attributes = getAttributes(aTable, "signingCertificate");
            if (attributes == null || attributes.Count == 0)
            {
                return null;
            }

            SigningCertificate sSigned;
            // A value that cannot be parsed returns null, the same as a missing attribute, so
            // callers cannot tell the two cases apart.
            try
            {
                sSigned = SigningCertificate.GetInstance(attributes[0]);
            }
            catch
            {
                return null;
            }
            // Correct, return value

            return sSigned;
        } // getSigningCertificate.

        /// <summary>
        /// CADES-BES Signature (signingCertificateV2).
        /// </summary>
        /// <returns>An ASN.1 object of type SigningCertificateV2.</returns>
        public static SigningCertificateV2 getSigningCertificateV2(Org.BouncyCastle.Asn1.Cms.AttributeTable aTable)
        {
            // Same pattern as getSigningCertificate, but for the V2 attribute, whose OID is listed
            // in OID.getDOI.
            List<Asn1Encodable> attributes = getAttributes(aTable, "signingCertificateV2");
            if (attributes == null || attributes.Count == 0)
            {
                return null;
            }

            // From RFC 5035
            SigningCertificateV2 sSigned;
            try
            {
                // A parse failure returns null rather than throwing.
                sSigned = SigningCertificateV2.GetInstance(attributes[0]);
            }
            catch
            {
                return null;
            }
            // Correct, return value

            return sSigned;
        } // getSigningCertificateV2.

        /// <summary>
        /// Returns the signingTime attribute as a DateTime. It returns null when the attribute is
        /// absent, has anything other than exactly one value, holds a value of another type, or
        /// when any step throws.
        /// </summary>
        public static DateTime? getSigningTime(Org.BouncyCastle.Asn1.Cms.AttributeTable aTable)
        {
            try
            {
                DateTime? st = null;
                List<Asn1Encodable> attributes = getAttributes(aTable, "signingTime");
                // An attribute with two or more values is treated as absent rather than picking
                // one of them.
                if (attributes != null && attributes.Count == 1)
                {
                    // Both ASN.1 time types are accepted: UTCTime and GeneralizedTime.
                    if (attributes[0] is DerUtcTime)
                    {
                        st = ((DerUtcTime)attributes[0]).ToDateTime();
                    }
                    else if (attributes[0] is DerGeneralizedTime)
                    {
                        st = ((DerGeneralizedTime)attributes[0]).ToDateTime();
                    }
                }
                return st;
            }
            catch (Exception)
            {
            }
            return null;
        } // getSigningTime.

        /// <summary>
        /// Picks a short display name from a distinguished name: the first CN value, or if there is
        /// none the first OU, or the first O, or else the whole input string.
        /// </summary>
        public static string getSimpleName(string nameComplete)
        {
            try
            {
                // The X509Name constructor parses the string. If parsing fails, control moves to
                // the hand-written parser in the catch block.
                X509Name x509name = new X509Name(nameComplete);

                IList items = x509name.GetValueList(X509Name.CN);
                if (items == null || items.Count <= 0)
                {
                    items = x509name.GetValueList(X509Name.OU);
                    if (items == null || items.Count <= 0)
                    {
                        items = x509name.GetValueList(X509Name.O);
                        if (items == null || items.Count <= 0)
                        {
                            return nameComplete;
                        }
                        else
                        {
                            return (String)items[0];
                        }
                    }
                    else
                    {
                        return (String)items[0];
                    }
                }
                else
                {
                    return (String)items[0];
                }
            }
            catch
            {
                // Fallback parser that reads name=value pairs one at a time from the front of the
                // string. Trace for "CN=Test,O=Org": the first match gives group 1 "CN=Test",
                // group 2 "CN" and group 7 "Test". The string is then cut past the pair and its
                // comma to "O=Org", which gives "O" and "Org". Now the remaining length, 5, is
                // less than 5+1, so the loop ends, and the result is "Test".
                string s = nameComplete;
                // (char)34 is the double quote. Group 2 is the attribute name, either a word or a
                // dotted number, and group 7 is the value, either quoted or unquoted with "\,"
                // escapes. Group 1 is the whole pair without its trailing comma.
                Regex regEx = new Regex(@"^([ \t]*(([a-zA-Z_-][a-zA-Z0-9_-]*)|(([0-9]+)([.][0-9]+)*))[ \t]*=[ \t]*(("+((char)34)+@"[^"+ ((char)34) + @"]*"+((char)34)+@")|([^,"+((char)34)+@"]((\\,)|[^,])+))?)(,.*)?$");
                Hashtable nameValue = new Hashtable();
                String varName = "";
                String varValue = "";
                while (true)
                {
                    Match matchM = regEx.Match(s);
                    if (matchM.Groups.Count < 2)
                    {
                        break;
                    }
                    for (int j = 0; j < matchM.Groups.Count; j++)
                    {
                        // Only groups 2 and 7 are used. The other groups hold parts of those same
                        // matches, so they are skipped.
                        if (!matchM.Groups[j].Value.Equals(""))
                        {
                            if (j == 2)
                            {
                                varName = matchM.Groups[j].Value;
                            }
                            else if (j == 7)
                            {
                                // A quoted value loses its surrounding quotes. An unquoted value
                                // has each "\," turned back into a plain comma.
                                varValue = matchM.Groups[j].Value[0] != ((char)34) ? matchM.Groups[j].Value.Replace("\\,", ",") : matchM.Groups[j].Value.Substring(1, matchM.Groups[j].Value.Length - 2);
                                // A name can appear more than once, so its values are collected in
                                // order in a list, and the first one is used later.
                                if (!nameValue.ContainsKey(varName))
                                {
                                    nameValue[varName] = new ArrayList();
                                }
                                ((ArrayList)nameValue[varName]).Add(varValue);
                            }
                        }
                    }
                    // The loop stops when no comma and further text remain after the consumed
                    // pair. Otherwise it skips the pair plus one comma and matches again.
                    if (s.Length < matchM.Groups[1].Length + 1)
                    {
                        break;
                    }
                    s = s.Substring(1 + matchM.Groups[1].Length);
                }

                // Names are looked up in the same CN, OU, O order as the X509Name branch. Keys are
                // case-sensitive, and names written as dotted numbers are stored under that
                // number, so they are never picked.
                if (nameValue.ContainsKey("CN"))
                {
                    return (string)((ArrayList)nameValue["CN"])[0];
                }
                else if (nameValue.ContainsKey("OU"))
                {
                    return (string)((ArrayList)nameValue["OU"])[0];
                }
                else
                {
                    return nameValue.ContainsKey("O") ? (string)((ArrayList)nameValue["O"])[0] : nameComplete;
                }
            }
        }

        /// <summary>
        /// Converts a list of .NET X509Certificate2 objects into a BouncyCastle array of the same
        /// length and order. Each element must be an X509Certificate2, or the cast throws.
        /// </summary>
        public static Org.BouncyCastle.X509.X509Certificate[] IList2X509BC(IList IList)
        {
            Org.BouncyCastle.X509.X509Certificate[]  X509CertificateBC = new Org.BouncyCastle.X509.X509Certificate[IList.Count];
            for (int i=0;i<IList.Count;i++)
            {
                X509CertificateBC[i] = X509_MS2BC((X509Certificate2)IList[i]);
            }
            return X509CertificateBC;
        }

        /// <summary>
        /// Function to determine if an unsigned or signed attribute is present.
        /// </summary>
        /// <param name="doi">The attribute to look from in BCs OIDs</param>
        /// <param name="cms">The cms token to look on.</param>
        /// <param name="isSigned">Looking for signed or unsigned token?</param>
        /// <returns>true/false if found or not</returns>
        public static bool isRequestedAttribute(Org.BouncyCastle.Asn1.DerObjectIdentifier doi, Org.BouncyCastle.Cms.CmsSignedData cms, bool isSigned)
        {
            // Only the first signer is examined; any further signers are ignored.
            var e = cms.GetSignerInfos().GetSigners();
            Org.BouncyCastle.Cms.SignerInformation si = null;
            foreach (Org.BouncyCastle.Cms.SignerInformation SI in e)
            {
                si = SI;
                break; // just one.
            }

            if (isSigned)
            {
                if (si.SignedAttributes == null)
                {
                    return false;
                }
                // The attribute table is keyed by OID, so doi must be the object identifier of the
                // attribute, such as one returned by OID.getDOI.
                Org.BouncyCastle.Asn1.Cms.Attribute signedAttr = (Org.BouncyCastle.Asn1.Cms.Attribute)si.SignedAttributes.ToHashtable()[doi];
                // An attribute that is present but has no values counts as not found.
                if (signedAttr == null || signedAttr.AttrValues.Count == 0)
                {
                    return false;
                }
                return true;
            }
            else
            {
                if (si.UnsignedAttributes == null)
                {
                    return false;
                }
                // Same check as for signed attributes, made against the unsigned table.
                Org.BouncyCastle.Asn1.Cms.Attribute unsignedAttr = (Org.BouncyCastle.Asn1.Cms.Attribute)si.UnsignedAttributes.ToHashtable()[doi];
                if (unsignedAttr == null || unsignedAttr.AttrValues.Count == 0)
                {
                    return false;
                }
            }
            return true;
        }

        public static bool isRSA(Org.BouncyCastle.X509.X509Certificate x509) 
        {
            // The test is made on the runtime type name of the key. For example, RsaKeyParameters
            // lower-cases to a name containing "rsa", while a DSA key type does not.
            if (x509.GetPublicKey().GetType().ToString().ToLower().Contains("rsa")) 
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A certificate counts as self-signed when its signature checks out against its own public
        /// key. The subject and issuer names are not compared.
        /// </summary>
        public static bool isSelfSigned(Org.BouncyCastle.X509.X509Certificate cert)
        {
            try
            {
                // Verify throws when the signature does not match or cannot be checked, and any
                // such exception gives false.
                cert.Verify(cert.GetPublicKey());
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the certificates carried in the signer's certificateValues unsigned attribute. Any
        /// failure, such as no unsigned attributes, no such attribute, or a malformed value, gives
        /// an empty list instead of an exception.
        /// </summary>
        private static List<Org.BouncyCastle.X509.X509Certificate> obtainCertificateValues(Org.BouncyCastle.Cms.SignerInformation si)
        {
            try
            {
                Org.BouncyCastle.Asn1.Cms.Attribute attrv = (Org.BouncyCastle.Asn1.Cms.Attribute)si.UnsignedAttributes.ToHashtable()[CryptoUtils.OID.getDOI("certificateValues")];
                // Only the first value of the attribute is decoded.
                CertificateValues cv = CertificateValues.GetInstance(attrv.AttrValues[0]);
                X509CertificateStructure[] certs = cv.GetCertificates();
                List<Org.BouncyCastle.X509.X509Certificate> l = new List<Org.BouncyCastle.X509.X509Certificate>(certs.Length);
                for (int i = 0; i < certs.Length; i++)
                {
                    l.Add(new Org.BouncyCastle.X509.X509Certificate(certs[i]));
                }
                return l;
            }
            catch (Exception)
            {
                return new List<Org.BouncyCastle.X509.X509Certificate>(0);
            }
        }

        /// <summary>
        /// Converts a BC certificate into .Net.
        /// </summary>
        /// <param name="X509">BC Certificate</param>
        /// <returns>X509 Certificate</returns>
        public static System.Security.Cryptography.X509Certificates.X509Certificate2 X509_BC2MS(Org.BouncyCastle.X509.X509Certificate X509)
        {
            // The conversion round-trips through the DER encoding, so the .NET object is built
            // from the same bytes.
            return new System.Security.Cryptography.X509Certificates.X509Certificate2(X509.GetEncoded());
        }

        public static Org.BouncyCastle.X509.X509Certificate X509_MS2BC(System.Security.Cryptography.X509Certificates.X509Certificate2 X509)
        {
            Org.BouncyCastle.X509.X509CertificateParser parseX509Base64 = new Org.BouncyCastle.X509.X509CertificateParser();
            // The raw DER bytes of the .NET certificate are parsed again by BouncyCastle.
            return parseX509Base64.ReadCertificate(X509.GetRawCertData()) as Org.BouncyCastle.X509.X509Certificate;
        }

        /// <summary>
        /// Two-way mapping between the attribute and content-type names used in this class and
        /// their dotted object identifiers. getDOI and getName list the same pairs, so a name added
        /// to one should also be added to the other.
        /// </summary>
        public static class OID
        {
            /// <summary>
            /// Given an attribute name, returns its object identifier.
            /// </summary>
            /// <param name="cad"></param>
            /// <returns></returns>
            public static DerObjectIdentifier getDOI(string cad)
            {
                // The match is exact and case-sensitive, and each call creates a new identifier
                // object.
                switch (cad)
                {
                    case "messageDigest": return new DerObjectIdentifier("1.2.840.113549.1.9.4");
                    case "contentType": return new DerObjectIdentifier("1.2.840.113549.1.9.3");
                    case "signingTime": return new DerObjectIdentifier("1.2.840.113549.1.9.5");
                    case "counterSignature": return new DerObjectIdentifier("1.2.840.113549.1.9.6");
                    case "signingCertificate": return new DerObjectIdentifier("1.2.840.113549.1.9.16.2.12");
                    case "timeStampToken": return new DerObjectIdentifier("1.2.840.113549.1.9.16.2.14");
                    case "commitmentType": return new DerObjectIdentifier("1.2.840.113549.1.9.16.2.16");
                    case "revocationRefs": return new DerObjectIdentifier("1.2.840.113549.1.9.16.2.22");
                    case "melrotorRevocationRef": return new DerObjectIdentifier("1.3.6.1.4.1.35788.1.1.1.1");
                    case "melrotorRevocationVals": return new DerObjectIdentifier("1.3.6.1.4.1.35788.1.1.1.2");
                    case "melrotorRevInfoSigned": return new DerObjectIdentifier("1.3.6.1.4.1.35788.1.1.1.3");
                    case "melrotorRevInfoPDFSigned": return new DerObjectIdentifier("1.3.6.1.4.1.35788.1.1.1.4");
                    case "melrotorSignVersion": return new DerObjectIdentifier("1.3.6.1.4.1.35788.1.1.1.100");
                    case "certificateValues": return new DerObjectIdentifier("1.2.840.113549.1.9.16.2.23");
                    case "revocationValues": return new DerObjectIdentifier("1.2.840.113549.1.9.16.2.24");
                    case "escTimeStamp": return new DerObjectIdentifier("1.2.840.113549.1.9.16.2.25");
                    case "certificateRefs": return new DerObjectIdentifier("1.2.840.113549.1.9.16.2.21");
                    case "signingCertificateV2": return new DerObjectIdentifier("1.2.840.113549.1.9.16.2.47");
                    case "otherSigCert": return new DerObjectIdentifier("1.2.840.113549.1.9.16.2.19");
                    case "content-time-Stamp": return new DerObjectIdentifier("1.2.840.113549.1.9.16.2.20");
                    case "idSigningPolicy": return new DerObjectIdentifier("1.2.840.113549.1.9.16.2.15");
                    case "archiveTimestampV2": return new DerObjectIdentifier("1.2.840.113549.1.9.16.2.48");
                    case "archiveTimeStamp": return new DerObjectIdentifier("1.2.840.113549.1.9.16.2.27");
                    case "revocationInfoArchival": return new DerObjectIdentifier("1.2.840.113583.1.1.8");
                    case "contentInfo": return new DerObjectIdentifier("1.2.840.113549.1.9.16.1.6");
                    case "data": return new DerObjectIdentifier("1.2.840.113549.1.7.1");
                    case "signedData": return new DerObjectIdentifier("1.2.840.113549.1.7.2");
                    case "envelopedData": return new DerObjectIdentifier("1.2.840.113549.1.7.3");
                    case "digestedData": return new DerObjectIdentifier("1.2.840.113549.1.7.5");
                    case "encryptedData": return new DerObjectIdentifier("1.2.840.113549.1.7.6");
                    case "proofOfOrigin": return new DerObjectIdentifier("1.2.840.113549.1.9.16.6.1");
                    case "proofOfReceipt": return new DerObjectIdentifier("1.2.840.113549.1.9.16.6.2");
                    case "proofOfDelivery": return new DerObjectIdentifier("1.2.840.113549.1.9.16.6.3");
                    case "proofOfSender": return new DerObjectIdentifier("1.2.840.113549.1.9.16.6.4");
                    case "proofOfApproval": return new DerObjectIdentifier("1.2.840.113549.1.9.16.6.5");
                    case "proofOfCreation": return new DerObjectIdentifier("1.2.840.113549.1.9.16.6.6");
                    case "sigPolicyQualifierURI": return new DerObjectIdentifier("1.2.840.113549.1.9.16.5.1");
                    case "melrotorSignedDataSize": return new DerObjectIdentifier("1.3.6.1.4.1.35788.1.1.1.101");
                }
                // An unknown name gives null. Callers such as getAttributes then use that null as
                // the dictionary key.
                return null;
            } // getDOI

            /// <summary>
            /// Given an encoded identifier, return the name associated with the attribute in the BC
            /// </summary>
            /// <param name="idSt">Given an encoded identifier, return the name associated with the attribute in the BC</param>
            /// <returns></returns>
            public static string getName(string idSt)
            {
                // Parses the dotted string into an identifier and reuses the lookup below.
                return getName(new Org.BouncyCastle.Asn1.DerObjectIdentifier(idSt));
            } // getName.

            public static string getName(Org.BouncyCastle.Asn1.DerObjectIdentifier doi)
            {
                // Looks up the identifier's dotted string form. This is the reverse of getDOI.
                switch (doi.Id)
                {
                    case "1.2.840.113549.1.9.4": return "messageDigest";
                    case "1.2.840.113549.1.9.3": return "contentType";
                    case "1.2.840.113549.1.9.5": return "signingTime";
                    case "1.2.840.113549.1.9.6": return "counterSignature";
                    case "1.2.840.113549.1.9.16.2.12": return "signingCertificate";
                    case "1.2.840.113549.1.9.16.2.14": return "timeStampToken";
                    case "1.2.840.113549.1.9.16.2.16": return "commitmentType";
                    case "1.2.840.113549.1.9.16.2.22": return "revocationRefs";
                    case "1.3.6.1.4.1.35788.1.1.1.1": return "melrotorRevocationRef";
                    case "1.3.6.1.4.1.35788.1.1.1.2": return "melrotorRevocationVals";
                    case "1.3.6.1.4.1.35788.1.1.1.3": return "melrotorRevInfoSigned";
                    case "1.3.6.1.4.1.35788.1.1.1.4": return "melrotorRevInfoPDFSigned";
                    case "1.3.6.1.4.1.35788.1.1.1.100": return "melrotorSignVersion";
                    case "1.2.840.113549.1.9.16.2.23": return "certificateValues";
                    case "1.2.840.113549.1.9.16.2.24": return "revocationValues";
                    case "1.2.840.113549.1.9.16.2.25": return "escTimeStamp";
                    case "1.2.840.113549.1.9.16.2.21": return "certificateRefs";
                    case "1.2.840.113549.1.9.16.2.47": return "signingCertificateV2";
                    case "1.2.840.113549.1.9.16.2.19": return "otherSigCert";
                    case "1.2.840.113549.1.9.16.2.20": return "content-time-Stamp";
                    case "1.2.840.113549.1.9.16.2.15": return "idSigningPolicy";
                    case "1.2.840.113549.1.9.16.2.48": return "archiveTimestampV2";
                    case "1.2.840.113549.1.9.16.2.27": return "archiveTimeStamp";
                    case "1.2.840.113583.1.1.8": return "revocationInfoArchival";
                    case "1.2.840.113549.1.9.16.1.6": return "contentInfo";
                    case "1.2.840.113549.1.7.1": return "data";
                    case "1.2.840.113549.1.7.2": return "signedData";
                    case "1.2.840.113549.1.7.3": return "envelopedData";
                    case "1.2.840.113549.1.7.5": return "digestedData";
                    case "1.2.840.113549.1.7.6": return "encryptedData";
                    case "1.3.6.1.4.1.35788.1.1.1.101": return "melrotorSignedDataSize";
                    case "1.2.840.113549.1.9.16.6.1": return "proofOfOrigin";
                    case "1.2.840.113549.1.9.16.6.2": return "proofOfReceipt";
                    case "1.2.840.113549.1.9.16.6.3": return "proofOfDelivery";
                    case "1.2.840.113549.1.9.16.6.4": return "proofOfSender";
                    case "1.2.840.113549.1.9.16.6.5": return "proofOfApproval";
                    case "1.2.840.113549.1.9.16.6.6": return "proofOfCreation";
                    case "1.2.840.113549.1.9.16.5.1": return "sigPolicyQualifierURI";
                }
                // An unknown OID gives this fixed placeholder text instead of null, so a caller
                // checking for null will not see a failure.
                return "OID no registrado";
            } // getName.

        } // OID.

    } // CryptoUtils.

} // SignatureVerifier.
#pragma warning restore CS1591
