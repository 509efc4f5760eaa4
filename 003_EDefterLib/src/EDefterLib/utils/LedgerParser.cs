/*
 * Reads XBRL GL ledger XML into ParsedLedger summaries, and reads per-entry account amounts from a
 * zipped document into ParsedAccountTotal. Both Parse overloads load the whole input into memory,
 * build an XmlDocument and register the namespace prefixes their XPath queries use. They then fill
 * the result step by step: identifiers, organization and branch values, the ledger type, period
 * dates, last entry numbers, debit and credit sums, a version, a signature value and a part number
 * from the file name. An element that is absent or empty leaves its field as ParsedLedger holds
 * it. The signature step reads DefterType, so it has to run after the type is assigned.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using EDefterLib.DataModel;
using Ionic.Zip;
using EDefterLib.Enums;

namespace EDefterLib.utils

{
    /// <summary>
    /// Stateless set of static parsers; ComVisible(false) keeps the class out of COM type exposure.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class LedgerParser
    {
        /// <summary>
        /// Parses a ledger file from disk. It reads the bytes, then follows the same extraction
        /// steps as the byte-array overload, but it recognises more ledger types (ENV-prefixed ids
        /// and the "defterraporu" root) and handles signatures differently.
        /// </summary>
        public static ParsedLedger Parse(string fileName)
        {
            // Only the bare file name is stored, without its directory; the full path is still
            // used for reading and for the part number at the end.
            var parsedLedger = new ParsedLedger { FileName = Path.GetFileName(fileName) };


            // The whole file is read into memory at once, so memory use grows with file size; a
            // missing or unreadable file throws from File.ReadAllBytes.
            using (var ms = new MemoryStream(File.ReadAllBytes(fileName)))
            {
                var xmlSettings = new XmlReaderSettings { IgnoreWhitespace = true };
                var xmlContext = new XmlParserContext(null, null, "", XmlSpace.Preserve);
                using (var xmlReader = XmlReader.Create(ms, xmlSettings, xmlContext))
                {
                    var leDocument = new XmlDocument { PreserveWhitespace = true };
                    leDocument.Load(xmlReader);

                    // Every prefix used in the XPath queries below must be registered here; a
                    // query with an unregistered prefix throws an XPathException instead of
                    // returning null.
                    var xmlNsmgr = new XmlNamespaceManager(leDocument.NameTable);
                    xmlNsmgr.AddNamespace("edefter", "http://www.edefter.gov.tr");
                    xmlNsmgr.AddNamespace("gl-cor", "http://www.xbrl.org/int/gl/cor/2006-10-25");
                    xmlNsmgr.AddNamespace("gl-bus", "http://www.xbrl.org/int/gl/bus/2006-10-25");
                    xmlNsmgr.AddNamespace("xbrli", "http://www.xbrl.org/2003/instance");
                    xmlNsmgr.AddNamespace("ds", "http://www.w3.org/2000/09/xmldsig#");


                    // The "//" search takes the first xbrli:identifier in document order, wherever
                    // it sits.
                    var identifierNode = leDocument.SelectSingleNode("//xbrli:identifier", xmlNsmgr);
                    if (identifierNode != null && !string.IsNullOrEmpty(identifierNode.InnerXml))
                    {
                        parsedLedger.Identifier = identifierNode.InnerXml;
                    }

                    // Each organizationDescription is matched on its exact inner text; its value
                    // is read from a sibling gl-bus:organizationIdentifier under the same parent,
                    // not from the description itself.
                    var organizationDescriptionNodeList = leDocument.SelectNodes("//gl-bus:organizationDescription", xmlNsmgr);
                    if (organizationDescriptionNodeList != null)
                        foreach (XmlNode node in organizationDescriptionNodeList)
                        {
                            // "Adı Soyadı" and "Kurum Unvanı" both write OrganizationIdentifier,
                            // so when both occur, the one that comes later in the document wins.
                            if (node.InnerText.Equals("Adı Soyadı"))
                            {
                                var parentNode = node.ParentNode;
                                if (parentNode != null)
                                {
                                    // Scans the parent's direct children and stops at the first
                                    // non-empty organizationIdentifier; an empty one is skipped so
                                    // a later filled sibling can still supply the value.
                                    var enumerator = parentNode.ChildNodes.GetEnumerator();
                                    while (enumerator != null && enumerator.MoveNext())
                                    {
                                        var childrenNode = (XmlNode)enumerator.Current;
                                        // The match uses the qualified name, so it only finds the
                                        // element when the document itself uses the prefix
                                        // "gl-bus"; the namespace manager plays no part in this
                                        // comparison.
                                        if (childrenNode == null || !childrenNode.Name.Equals("gl-bus:organizationIdentifier") || string.IsNullOrEmpty(childrenNode.InnerXml))
                                        {
                                            continue;
                                        }

                                        parsedLedger.OrganizationIdentifier = childrenNode.InnerXml;
                                        break;
                                    }
                                }
                            }
                            else if (node.InnerText.Equals("Kurum Unvanı"))
                            {
                                var parentNode = node.ParentNode;
                                if (parentNode != null)
                                {
                                    var enumerator = parentNode.ChildNodes.GetEnumerator();
                                    while (enumerator != null && enumerator.MoveNext())
                                    {
                                        var childrenNode = (XmlNode)enumerator.Current;
                                        if (childrenNode == null || !childrenNode.Name.Equals("gl-bus:organizationIdentifier") || string.IsNullOrEmpty(childrenNode.InnerXml))
                                        {
                                            continue;
                                        }

                                        parsedLedger.OrganizationIdentifier = childrenNode.InnerXml;
                                        break;
                                    }
                                }
                            }

                            // This check is a separate if rather than an else-if, but the texts
                            // compared are distinct, so at most one branch fires for a node; the
                            // value goes to BranchDescription.
                            if (node.InnerText.Equals("Şube Adı"))
                            {
                                var parentNode = node.ParentNode;
                                if (parentNode != null)
                                {
                                    var enumerator = parentNode.ChildNodes.GetEnumerator();
                                    while (enumerator != null && enumerator.MoveNext())
                                    {
                                        var childrenNode = (XmlNode)enumerator.Current;
                                        if (childrenNode == null || !childrenNode.Name.Equals("gl-bus:organizationIdentifier") || string.IsNullOrEmpty(childrenNode.InnerXml))
                                        {
                                            continue;
                                        }

                                        parsedLedger.BranchDescription = childrenNode.InnerXml;
                                        break;
                                    }
                                }
                            }

                            // Same sibling lookup, storing the value in BranchNo.
                            if (node.InnerText.Equals("Şube No"))
                            {
                                var parentNode = node.ParentNode;
                                if (parentNode != null)
                                {
                                    var enumerator = parentNode.ChildNodes.GetEnumerator();
                                    while (enumerator != null && enumerator.MoveNext())
                                    {
                                        var childrenNode = (XmlNode)enumerator.Current;
                                        if (childrenNode == null || !childrenNode.Name.Equals("gl-bus:organizationIdentifier") || string.IsNullOrEmpty(childrenNode.InnerXml))
                                        {
                                            continue;
                                        }

                                        parsedLedger.BranchNo = childrenNode.InnerXml;
                                        break;
                                    }
                                }
                            }
                        }

                    // DefterType is only set when a non-empty uniqueID exists under
                    // accountingEntries/documentInfo; otherwise it keeps its default value.
                    var uniqueIdNode = leDocument.SelectSingleNode("//gl-cor:accountingEntries/gl-cor:documentInfo/gl-cor:uniqueID", xmlNsmgr);
                    if (uniqueIdNode != null && !string.IsNullOrEmpty(uniqueIdNode.InnerXml))
                    {
                        parsedLedger.UniqueId = uniqueIdNode.InnerXml;

                        // The root element's local name picks the family (berat, defter or
                        // defterraporu) and the uniqueID prefix picks the type within it; any
                        // other root name leaves DefterType unchanged.
                        if (leDocument.DocumentElement != null)
                            switch (leDocument.DocumentElement.LocalName)
                            {
                                case "berat":
                                    // Prefix tests ignore case: an id starting "yev" or "YEV"
                                    // gives YevmiyeDefterBerat, "ENV" gives EnvanterDefterBerat,
                                    // and any other id falls back to BuyukDefterBerat.
                                    parsedLedger.DefterType = parsedLedger.UniqueId.StartsWith("YEV", StringComparison.InvariantCultureIgnoreCase) ? LedgerTypeEnum.YevmiyeDefterBerat :
                                        parsedLedger.UniqueId.StartsWith("ENV", StringComparison.InvariantCultureIgnoreCase) ? LedgerTypeEnum.EnvanterDefterBerat :
                                        LedgerTypeEnum.BuyukDefterBerat;
                                    break;
                                case "defter":
                                    parsedLedger.DefterType = parsedLedger.UniqueId.StartsWith("YEV", StringComparison.InvariantCultureIgnoreCase) ? LedgerTypeEnum.YevmiyeDefter :
                                        parsedLedger.UniqueId.StartsWith("ENV", StringComparison.InvariantCultureIgnoreCase) ? LedgerTypeEnum.EnvanterDefter :
                                        LedgerTypeEnum.BuyukDefter;
                                    break;
                                // Only an "EDR" prefix gives DefterRaporBerat; any other id under
                                // this root is classed as BuyukDefter.
                                case "defterraporu":
                                    parsedLedger.DefterType = parsedLedger.UniqueId.StartsWith("EDR", StringComparison.InvariantCultureIgnoreCase) ? LedgerTypeEnum.DefterRaporBerat :
                                        LedgerTypeEnum.BuyukDefter;
                                    break;
                            }
                    }

                    var creationDateNode = leDocument.SelectSingleNode("//gl-cor:creationDate", xmlNsmgr);
                    if (creationDateNode != null && !string.IsNullOrEmpty(creationDateNode.InnerXml))
                    {
                        parsedLedger.CreationDate = creationDateNode.InnerXml;
                    }

                    var fiscalYearStartNode = leDocument.SelectSingleNode("//gl-bus:fiscalYearStart", xmlNsmgr);
                    if (fiscalYearStartNode != null && !string.IsNullOrEmpty(fiscalYearStartNode.InnerXml))
                    {
                        parsedLedger.FiscalYearStart = fiscalYearStartNode.InnerXml;
                    }

                    var fiscalYearEndNode = leDocument.SelectSingleNode("//gl-bus:fiscalYearEnd", xmlNsmgr);
                    if (fiscalYearEndNode != null && !string.IsNullOrEmpty(fiscalYearEndNode.InnerXml))
                    {
                        parsedLedger.FiscalYearEnd = fiscalYearEndNode.InnerXml;
                    }

                    var periodCoverStartNode = leDocument.SelectSingleNode("//gl-cor:periodCoveredStart", xmlNsmgr);
                    if (periodCoverStartNode != null && !string.IsNullOrEmpty(periodCoverStartNode.InnerXml))
                    {
                        parsedLedger.PeriodCoverStart = periodCoverStartNode.InnerXml;
                        // ParseLedgerDate returns DateTime.MinValue when the text is not exactly
                        // yyyy-MM-dd, so the year and month codes below then come out as "1" and
                        // "01".
                        parsedLedger.PeriodStart = ParseLedgerDate(periodCoverStartNode.InnerXml);
                        // The year is written without padding, so year 1 gives "1", not "0001".
                        parsedLedger.YearCode = parsedLedger.PeriodStart.Year.ToString();
                        // Month is padded to two digits: month 5 becomes "05", month 12 stays
                        // "12".
                        parsedLedger.MonthCode = parsedLedger.PeriodStart.Month.ToString().PadLeft(2, '0');
                    }

                    var periodCoverEndNode = leDocument.SelectSingleNode("//gl-cor:periodCoveredEnd", xmlNsmgr);
                    if (periodCoverEndNode != null && !string.IsNullOrEmpty(periodCoverEndNode.InnerXml))
                    {
                        parsedLedger.PeriodCoverEnd = periodCoverEndNode.InnerXml;
                        parsedLedger.PeriodEnd = ParseLedgerDate(periodCoverEndNode.InnerXml);
                    }

                    // With "//" the [last()] filters apply per parent, and SelectSingleNode
                    // returns the first match in document order; this yields the final entry's
                    // values only when all entryHeader elements share one parent.
                    var lastFisNoNode = leDocument.SelectSingleNode("//gl-cor:entryHeader[last()]/gl-cor:entryDetail[last()]/gl-cor:documentReference[last()]", xmlNsmgr);
                    if (lastFisNoNode != null && !string.IsNullOrEmpty(lastFisNoNode.InnerXml))
                    {
                        parsedLedger.LastFisNo = lastFisNoNode.InnerXml;
                    }

                    var lastFisLineNoNode = leDocument.SelectSingleNode("//gl-cor:entryHeader[last()]/gl-cor:entryDetail[last()]/gl-cor:lineNumber[last()]", xmlNsmgr);
                    if (lastFisLineNoNode != null && !string.IsNullOrEmpty(lastFisLineNoNode.InnerXml))
                    {
                        // The TryParse result is ignored, so non-numeric text stores 0 rather than
                        // leaving the field unchanged.
                        Int32.TryParse(lastFisLineNoNode.InnerXml, out var lineNo);
                        parsedLedger.LastLineNumber = lineNo;
                    }

                    // Same per-parent [last()] selection, reading the entry counter of the last
                    // entryHeader.
                    var lastMaddeNoNode = leDocument.SelectSingleNode("//gl-cor:entryHeader[last()]/gl-cor:entryNumberCounter[last()]", xmlNsmgr);
                    if (lastMaddeNoNode != null && !string.IsNullOrEmpty(lastMaddeNoNode.InnerXml))
                    {
                        Int32.TryParse(lastMaddeNoNode.InnerXml, out var entryNo);
                        parsedLedger.LastMaddeNo = entryNo;
                    }

                    // Selects amount children of every entryDetail whose debitCreditCode child
                    // equals "D" exactly; lower-case "d" does not match.
                    var debitAmounts = leDocument.SelectNodes("//gl-cor:entryDetail[gl-cor:debitCreditCode=\"D\"]/gl-cor:amount", xmlNsmgr);
                    if (debitAmounts != null && debitAmounts.Count > 0)
                        foreach (XmlNode xmlNode in debitAmounts)
                        {
                            if (string.IsNullOrEmpty(xmlNode.InnerXml))
                            {
                                continue;
                            }

                            // Invariant culture with NumberStyles.Any accepts "1,234.50" as
                            // 1234.50; text that still fails is skipped, so a bad amount drops out
                            // of the sum without raising an error.
                            var debitAmount = Decimal.TryParse(xmlNode.InnerXml, NumberStyles.Any, CultureInfo.InvariantCulture, out var dAmount);
                            if (!debitAmount)
                            {
                                continue;
                            }

                            // Amounts add onto the current TotalDebit, e.g. "100.50" and "20" add
                            // 120.50.
                            parsedLedger.TotalDebit += dAmount;
                        }

                    // Same summing for credit lines coded "C", kept in TotalCredit separately from
                    // debits.
                    var creditAmounts = leDocument.SelectNodes("//gl-cor:entryDetail[gl-cor:debitCreditCode=\"C\"]/gl-cor:amount", xmlNsmgr);
                    if (creditAmounts != null && creditAmounts.Count > 0)
                        foreach (XmlNode xmlNode in creditAmounts)
                        {
                            if (string.IsNullOrEmpty(xmlNode.InnerXml))
                            {
                                continue;
                            }

                            var creditAmount = Decimal.TryParse(xmlNode.InnerXml, NumberStyles.Any, CultureInfo.InvariantCulture, out var cAmount);
                            if (!creditAmount)
                            {
                                continue;
                            }

                            parsedLedger.TotalCredit += cAmount;
                        }

                    // Version is taken from sourceApplication only when the text splits into
                    // exactly four parts.
                    var sourceApplicationNode = leDocument.SelectSingleNode("//gl-bus:sourceApplication", xmlNsmgr);
                    if (sourceApplicationNode != null && !string.IsNullOrEmpty(sourceApplicationNode.InnerXml))
                    {
                        // The separator is the character array of "##", so the split is on each
                        // '#'; RemoveEmptyEntries makes "a##b##c##d" yield a, b, c, d and Version
                        // "d", while five parts leave Version unset.
                        var sourceApplicationArray = sourceApplicationNode.InnerXml.Split("##".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        if (sourceApplicationArray.Length == 4)
                        {
                            parsedLedger.Version = sourceApplicationArray[3];
                        }
                    }

                    // Signature extraction depends on DefterType, so ledgers whose type was never
                    // set here get no SignatureValue.
                    var signatureNodes = leDocument.SelectNodes("//ds:SignatureValue", xmlNsmgr);
                    if (signatureNodes != null && signatureNodes.Count > 0)
                    {
                        // This overload reads only the first SignatureValue in document order; the
                        // count of all of them decides the Gib variant below.
                        var signatureNode = signatureNodes[0] as XmlElement;
                        switch (parsedLedger.DefterType)
                        {
                            case LedgerTypeEnum.YevmiyeDefter:
                            case LedgerTypeEnum.BuyukDefter:
                            case LedgerTypeEnum.EnvanterDefter:
                                {
                                    // Line breaks are removed so the stored value is one unbroken
                                    // base64 line.
                                    parsedLedger.SignatureValue = signatureNode != null ? signatureNode.InnerXml.Replace("\n", string.Empty).Replace("\r", string.Empty) : string.Empty;
                                }
                                break;
                            case LedgerTypeEnum.BuyukDefterBerat:
                                {
                                    parsedLedger.SignatureValue = signatureNode != null ? signatureNode.InnerXml.Replace("\n", string.Empty).Replace("\r", string.Empty) : string.Empty;
                                    // A berat with three or more SignatureValue elements is
                                    // reclassified to the Gib variant of its type; with fewer it
                                    // stays as set from the uniqueID.
                                    if (signatureNodes.Count >= 3)
                                        parsedLedger.DefterType = LedgerTypeEnum.BuyukDefterBeratGib;
                                }
                                break;
                            case LedgerTypeEnum.YevmiyeDefterBerat:
                                {
                                    parsedLedger.SignatureValue = signatureNode != null ? signatureNode.InnerXml.Replace("\n", string.Empty).Replace("\r", string.Empty) : string.Empty;
                                    if (signatureNodes.Count >= 3)
                                        parsedLedger.DefterType = LedgerTypeEnum.YevmiyeDefterBeratGib;
                                }
                                break;
                            case LedgerTypeEnum.EnvanterDefterBerat:
                                {
                                    parsedLedger.SignatureValue = signatureNode != null ? signatureNode.InnerXml.Replace("\n", string.Empty).Replace("\r", string.Empty) : string.Empty;
                                    if (signatureNodes.Count >= 3)
                                        parsedLedger.DefterType = LedgerTypeEnum.EnvanterDefterBeratGib;
                                }
                                break;
                            // DefterRaporBerat stores the signature but has no Gib
                            // reclassification.
                            case LedgerTypeEnum.DefterRaporBerat:
                                {
                                    parsedLedger.SignatureValue = signatureNode != null ? signatureNode.InnerXml.Replace("\n", string.Empty).Replace("\r", string.Empty) : string.Empty;
                                }
                                break;
                        }
                    }

                    // The part number comes from the file name: it is split on '-', and the fourth
                    // part is parsed, e.g. "A-B-C-2.xml" gives Part 2.
                    var filenameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
                    var fileNameArray = filenameWithoutExtension.Split("-".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    // With three or fewer parts the method returns early and Part stays unset;
                    // this return leaves both using blocks, which still dispose their streams.
                    if (fileNameArray.Length <= 3) return parsedLedger;
                    var part = 0;
                    var partInfo = fileNameArray[3];
                    // A fourth part that is not an integer sets Part to 0.
                    Int32.TryParse(partInfo, out part);
                    parsedLedger.Part = part;
                }
            }

            return parsedLedger;
        }

        /// <summary>
        /// Parses a ledger already held in memory; fileName is stored as given and used only for
        /// the part number. This overload recognises fewer root and uniqueID combinations, and its
        /// signature selection scans every SignatureValue element.
        /// </summary>
        public static ParsedLedger Parse(byte[] ledgerBytes, string fileName)
        {
            // Unlike the path overload, the name is not trimmed to its file-name part before it is
            // stored.
            var parsedLedger = new ParsedLedger { FileName = fileName };

            using (var ms = new MemoryStream(ledgerBytes))
            {
                var xmlSettings = new XmlReaderSettings { IgnoreWhitespace = true };
                var xmlContext = new XmlParserContext(null, null, "", XmlSpace.Preserve);
                using (var xmlReader = XmlReader.Create(ms, xmlSettings, xmlContext))
                {
                    var leDocument = new XmlDocument { PreserveWhitespace = true };
                    leDocument.Load(xmlReader);

                    var xmlNsmgr = new XmlNamespaceManager(leDocument.NameTable);
                    xmlNsmgr.AddNamespace("edefter", "http://www.edefter.gov.tr");
                    xmlNsmgr.AddNamespace("gl-cor", "http://www.xbrl.org/int/gl/cor/2006-10-25");
                    xmlNsmgr.AddNamespace("gl-bus", "http://www.xbrl.org/int/gl/bus/2006-10-25");
                    xmlNsmgr.AddNamespace("xbrli", "http://www.xbrl.org/2003/instance");
                    xmlNsmgr.AddNamespace("ds", "http://www.w3.org/2000/09/xmldsig#");

                    var identifierNode = leDocument.SelectSingleNode("//xbrli:identifier", xmlNsmgr);
                    if (identifierNode != null && !string.IsNullOrEmpty(identifierNode.InnerXml))
                    {
                        parsedLedger.Identifier = identifierNode.InnerXml;
                    }

                    var organizationDescriptionNodeList = leDocument.SelectNodes("//gl-bus:organizationDescription", xmlNsmgr);
                    if (organizationDescriptionNodeList != null)
                        foreach (XmlNode node in organizationDescriptionNodeList)
                        {
                            if (node.InnerText.Equals("Adı Soyadı"))
                            {
                                var parentNode = node.ParentNode;
                                if (parentNode != null)
                                {
                                    var enumerator = parentNode.ChildNodes.GetEnumerator();
                                    while (enumerator != null && enumerator.MoveNext())
                                    {
                                        var childrenNode = (XmlNode)enumerator.Current;
                                        if (childrenNode == null || !childrenNode.Name.Equals("gl-bus:organizationIdentifier") || string.IsNullOrEmpty(childrenNode.InnerXml))
                                        {
                                            continue;
                                        }

                                        parsedLedger.OrganizationIdentifier = childrenNode.InnerXml;
                                        break;
                                    }
                                }
                            }
                            else if (node.InnerText.Equals("Kurum Unvanı"))
                            {
                                var parentNode = node.ParentNode;
                                if (parentNode != null)
                                {
                                    var enumerator = parentNode.ChildNodes.GetEnumerator();
                                    while (enumerator != null && enumerator.MoveNext())
                                    {
                                        var childrenNode = (XmlNode)enumerator.Current;
                                        if (childrenNode == null || !childrenNode.Name.Equals("gl-bus:organizationIdentifier") || string.IsNullOrEmpty(childrenNode.InnerXml))
                                        {
                                            continue;
                                        }

                                        parsedLedger.OrganizationIdentifier = childrenNode.InnerXml;
                                        break;
                                    }
                                }
                            }

                            if (node.InnerText.Equals("Şube Adı"))
                            {
                                var parentNode = node.ParentNode;
                                if (parentNode != null)
                                {
                                    var enumerator = parentNode.ChildNodes.GetEnumerator();
                                    while (enumerator != null && enumerator.MoveNext())
                                    {
                                        var childrenNode = (XmlNode)enumerator.Current;
                                        if (childrenNode == null || !childrenNode.Name.Equals("gl-bus:organizationIdentifier") || string.IsNullOrEmpty(childrenNode.InnerXml))
                                        {
                                            continue;
                                        }

                                        parsedLedger.BranchDescription = childrenNode.InnerXml;
                                        break;
                                    }
                                }
                            }

                            if (node.InnerText.Equals("Şube No"))
                            {
                                var parentNode = node.ParentNode;
                                if (parentNode != null)
                                {
                                    var enumerator = parentNode.ChildNodes.GetEnumerator();
                                    while (enumerator != null && enumerator.MoveNext())
                                    {
                                        var childrenNode = (XmlNode)enumerator.Current;
                                        if (childrenNode == null || !childrenNode.Name.Equals("gl-bus:organizationIdentifier") || string.IsNullOrEmpty(childrenNode.InnerXml))
                                        {
                                            continue;
                                        }

                                        parsedLedger.BranchNo = childrenNode.InnerXml;
                                        break;
                                    }
                                }
                            }
                        }

                    // Only "berat" and "defter" roots are classified here; a "defterraporu" root
                    // or an "ENV" id gets no dedicated type in this overload.
                    var uniqueIdNode = leDocument.SelectSingleNode("//gl-cor:accountingEntries/gl-cor:documentInfo/gl-cor:uniqueID", xmlNsmgr);
                    if (uniqueIdNode != null && !string.IsNullOrEmpty(uniqueIdNode.InnerXml))
                    {
                        parsedLedger.UniqueId = uniqueIdNode.InnerXml;

                        if (leDocument.DocumentElement != null)
                            switch (leDocument.DocumentElement.LocalName)
                            {
                                case "berat":
                                    // Any berat whose uniqueID does not start with "YEV" (ignoring
                                    // case) is classed as BuyukDefterBerat.
                                    parsedLedger.DefterType = parsedLedger.UniqueId.StartsWith("YEV", StringComparison.InvariantCultureIgnoreCase) ? LedgerTypeEnum.YevmiyeDefterBerat : LedgerTypeEnum.BuyukDefterBerat;
                                    break;
                                case "defter":
                                    {
                                        // Any defter whose uniqueID does not start with "YEV"
                                        // (ignoring case) is classed as BuyukDefter.
                                        parsedLedger.DefterType = parsedLedger.UniqueId.StartsWith("YEV", StringComparison.InvariantCultureIgnoreCase) ? LedgerTypeEnum.YevmiyeDefter : LedgerTypeEnum.BuyukDefter;

                                    }
                                    break;
                            }
                    }

                    var creationDateNode = leDocument.SelectSingleNode("//gl-cor:creationDate", xmlNsmgr);
                    if (creationDateNode != null && !string.IsNullOrEmpty(creationDateNode.InnerXml))
                    {
                        parsedLedger.CreationDate = creationDateNode.InnerXml;
                    }

                    var fiscalYearStartNode = leDocument.SelectSingleNode("//gl-bus:fiscalYearStart", xmlNsmgr);
                    if (fiscalYearStartNode != null && !string.IsNullOrEmpty(fiscalYearStartNode.InnerXml))
                    {
                        parsedLedger.FiscalYearStart = fiscalYearStartNode.InnerXml;
                    }

                    var fiscalYearEndNode = leDocument.SelectSingleNode("//gl-bus:fiscalYearEnd", xmlNsmgr);
                    if (fiscalYearEndNode != null && !string.IsNullOrEmpty(fiscalYearEndNode.InnerXml))
                    {
                        parsedLedger.FiscalYearEnd = fiscalYearEndNode.InnerXml;
                    }

                    var periodCoverStartNode = leDocument.SelectSingleNode("//gl-cor:periodCoveredStart", xmlNsmgr);
                    if (periodCoverStartNode != null && !string.IsNullOrEmpty(periodCoverStartNode.InnerXml))
                    {
                        parsedLedger.PeriodCoverStart = periodCoverStartNode.InnerXml;
                        parsedLedger.PeriodStart = ParseLedgerDate(periodCoverStartNode.InnerXml);
                        parsedLedger.YearCode = parsedLedger.PeriodStart.Year.ToString();
                        parsedLedger.MonthCode = parsedLedger.PeriodStart.Month.ToString().PadLeft(2, '0');
                    }

                    var periodCoverEndNode = leDocument.SelectSingleNode("//gl-cor:periodCoveredEnd", xmlNsmgr);
                    if (periodCoverEndNode != null && !string.IsNullOrEmpty(periodCoverEndNode.InnerXml))
                    {
                        parsedLedger.PeriodCoverEnd = periodCoverEndNode.InnerXml;
                        parsedLedger.PeriodEnd = ParseLedgerDate(periodCoverEndNode.InnerXml);
                    }

                    var lastFisNoNode = leDocument.SelectSingleNode("//gl-cor:entryHeader[last()]/gl-cor:entryDetail[last()]/gl-cor:documentReference[last()]", xmlNsmgr);
                    if (lastFisNoNode != null && !string.IsNullOrEmpty(lastFisNoNode.InnerXml))
                    {
                        parsedLedger.LastFisNo = lastFisNoNode.InnerXml;
                    }

                    var lastFisLineNoNode = leDocument.SelectSingleNode("//gl-cor:entryHeader[last()]/gl-cor:entryDetail[last()]/gl-cor:lineNumber[last()]", xmlNsmgr);
                    if (lastFisLineNoNode != null && !string.IsNullOrEmpty(lastFisLineNoNode.InnerXml))
                    {
                        Int32.TryParse(lastFisLineNoNode.InnerXml, out var lineNo);
                        parsedLedger.LastLineNumber = lineNo;
                    }

                    var lastMaddeNoNode = leDocument.SelectSingleNode("//gl-cor:entryHeader[last()]/gl-cor:entryNumberCounter[last()]", xmlNsmgr);
                    if (lastMaddeNoNode != null && !string.IsNullOrEmpty(lastMaddeNoNode.InnerXml))
                    {
                        Int32.TryParse(lastMaddeNoNode.InnerXml, out var entryNo);
                        parsedLedger.LastMaddeNo = entryNo;
                    }

                    var debitAmounts = leDocument.SelectNodes("//gl-cor:entryDetail[gl-cor:debitCreditCode=\"D\"]/gl-cor:amount", xmlNsmgr);
                    if (debitAmounts != null && debitAmounts.Count > 0)
                        foreach (XmlNode xmlNode in debitAmounts)
                        {
                            if (string.IsNullOrEmpty(xmlNode.InnerXml))
                            {
                                continue;
                            }

                            var debitAmount = Decimal.TryParse(xmlNode.InnerXml, NumberStyles.Any, CultureInfo.InvariantCulture, out var dAmount);
                            if (!debitAmount)
                            {
                                continue;
                            }

                            parsedLedger.TotalDebit += dAmount;
                        }

                    var creditAmounts = leDocument.SelectNodes("//gl-cor:entryDetail[gl-cor:debitCreditCode=\"C\"]/gl-cor:amount", xmlNsmgr);
                    if (creditAmounts != null && creditAmounts.Count > 0)
                        foreach (XmlNode xmlNode in creditAmounts)
                        {
                            if (string.IsNullOrEmpty(xmlNode.InnerXml))
                            {
                                continue;
                            }

                            var creditAmount = Decimal.TryParse(xmlNode.InnerXml, NumberStyles.Any, CultureInfo.InvariantCulture, out var cAmount);
                            if (!creditAmount)
                            {
                                continue;
                            }

                            parsedLedger.TotalCredit += cAmount;
                        }

                    var sourceApplicationNode = leDocument.SelectSingleNode("//gl-bus:sourceApplication", xmlNsmgr);
                    if (sourceApplicationNode != null && !string.IsNullOrEmpty(sourceApplicationNode.InnerXml))
                    {
                        var sourceApplicationArray = sourceApplicationNode.InnerXml.Split("##".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        if (sourceApplicationArray.Length == 4)
                        {
                            parsedLedger.Version = sourceApplicationArray[3];
                        }
                    }

                    // Every SignatureValue is visited and each match overwrites the last, so the
                    // last qualifying element in document order supplies SignatureValue; line
                    // breaks are kept in this overload.
                    var signatureNodes = leDocument.SelectNodes("//ds:SignatureValue", xmlNsmgr);
                    if (signatureNodes != null && signatureNodes.Count > 0)
                        foreach (var item in signatureNodes)
                        {
                            var signatureNode = item as XmlElement;
                            switch (parsedLedger.DefterType)
                            {
                                case LedgerTypeEnum.YevmiyeDefter:
                                case LedgerTypeEnum.BuyukDefter:
                                    {
                                        // For plain ledgers, only SignatureValue elements that
                                        // carry attributes are taken.
                                        if (signatureNode != null && signatureNode.HasAttributes)
                                            parsedLedger.SignatureValue = signatureNode.InnerXml;
                                    }
                                    break;
                                case LedgerTypeEnum.BuyukDefterBerat:
                                    {
                                        // For berat types only attribute-free SignatureValue
                                        // elements are taken, and the Gib reclassification happens
                                        // only when one is found and there are at least three in
                                        // total.
                                        if (signatureNode != null && !signatureNode.HasAttributes)
                                        {
                                            parsedLedger.SignatureValue = signatureNode.InnerXml;
                                            if (signatureNodes.Count >= 3)
                                                parsedLedger.DefterType = LedgerTypeEnum.BuyukDefterBeratGib;
                                        }
                                    }
                                    break;
                                // Once the type has become a Gib variant, later iterations match
                                // no case, so later signatures no longer overwrite the value.
                                case LedgerTypeEnum.YevmiyeDefterBerat:
                                    {
                                        if (signatureNode != null && !signatureNode.HasAttributes)
                                        {
                                            parsedLedger.SignatureValue = signatureNode.InnerXml;
                                            if (signatureNodes.Count >= 3)
                                                parsedLedger.DefterType = LedgerTypeEnum.YevmiyeDefterBeratGib;
                                        }
                                    }
                                    break;
                            }
                        }

                    // Same file-name part extraction as the path overload; a fileName with fewer
                    // than four '-' separated parts leaves Part unset.
                    var filenameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
                    var fileNameArray = filenameWithoutExtension.Split("-".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    if (fileNameArray.Length <= 3) return parsedLedger;
                    var part = 0;
                    var partInfo = fileNameArray[3];
                    Int32.TryParse(partInfo, out part);
                    parsedLedger.Part = part;
                }
            }

            return parsedLedger;
        }

        /// <summary>
        /// Unzips a document and lists each entry detail's account id, amount and debit or credit
        /// side. It returns early for documents marked VERGI_DETAYSIZ and for documents without
        /// entry details.
        /// </summary>
        public static ParsedAccountTotal ParseAccountTotals(byte[] beratBytes)
        {
            // Starting values give the results for an empty document: NotSet, an empty list and
            // zero entries.
            var parsedAccountTotal = new ParsedAccountTotal
            {
                AccountDetailType = AccountDetailType.NotSet,
                AccountTotals = new List<GroupedAccountTotal>(),
                NumberofEntries = 0
            };

            using (var ms = new MemoryStream(beratBytes))
            {
                using (var tms = new MemoryStream())
                {
                    // ZipFile comes from the Ionic zip library; the archive is read from the
                    // in-memory bytes and the first entry is decompressed into tms.
                    using (var zip = ZipFile.Read(ms))
                    {
                        // First() throws InvalidOperationException on an archive with no entries;
                        // any further entries are ignored.
                        var entry = zip.Entries.First();
                        entry.Extract(tms);
                    }

                    // Extraction leaves tms positioned at its end, so it is rewound; without this
                    // the XML reader would see no content.
                    tms.Seek(0, SeekOrigin.Begin);

                    var xmlSettings = new XmlReaderSettings { IgnoreWhitespace = true };
                    var xmlContext = new XmlParserContext(null, null, "", XmlSpace.Preserve);
                    using (var xmlReader = XmlReader.Create(tms, xmlSettings, xmlContext))
                    {
                        var leDocument = new XmlDocument { PreserveWhitespace = true };
                        leDocument.Load(xmlReader);

                        var xmlNsmgr = new XmlNamespaceManager(leDocument.NameTable);
                        xmlNsmgr.AddNamespace("edefter", "http://www.edefter.gov.tr");
                        xmlNsmgr.AddNamespace("gl-cor", "http://www.xbrl.org/int/gl/cor/2006-10-25");
                        xmlNsmgr.AddNamespace("gl-bus", "http://www.xbrl.org/int/gl/bus/2006-10-25");
                        xmlNsmgr.AddNamespace("xbrli", "http://www.xbrl.org/2003/instance");
                        xmlNsmgr.AddNamespace("ds", "http://www.w3.org/2000/09/xmldsig#");

                        var numberofEntriesNode = leDocument.SelectSingleNode("//gl-bus:numberOfEntries", xmlNsmgr);
                        if (numberofEntriesNode != null && !string.IsNullOrEmpty(numberofEntriesNode.InnerXml))
                        {
                            // A non-numeric count stores 0.
                            Int32.TryParse(numberofEntriesNode.InnerXml, out var noe);
                            parsedAccountTotal.NumberofEntries = noe;
                        }

                        var identifierAuthorityCodeNode = leDocument.SelectSingleNode("//gl-cor:identifierAuthorityCode", xmlNsmgr);
                        if (identifierAuthorityCodeNode != null && !string.IsNullOrEmpty(identifierAuthorityCodeNode.InnerXml))
                        {
                            // When the authority code equals VERGI_DETAYSIZ (ignoring case), the
                            // method returns with WithoutDetail and no account lines;
                            // NumberofEntries has already been filled.
                            if (identifierAuthorityCodeNode.InnerXml.Equals("VERGI_DETAYSIZ", StringComparison.InvariantCultureIgnoreCase))
                            {
                                parsedAccountTotal.AccountDetailType = AccountDetailType.WithoutDetail;
                                return parsedAccountTotal;
                            }
                        }

                        var entryDatailNodeList = leDocument.SelectNodes("//gl-cor:entryDetail", xmlNsmgr);
                        // With no entryDetail elements the type stays NotSet, so callers can tell
                        // this case apart from WithDetail.
                        if (entryDatailNodeList == null || entryDatailNodeList.Count == 0) return parsedAccountTotal;
                        parsedAccountTotal.AccountDetailType = AccountDetailType.WithDetail;
                        // One GroupedAccountTotal is added per entryDetail, in document order;
                        // nothing is grouped or summed here despite the type name.
                        foreach (XmlNode node in entryDatailNodeList)
                        {
                            var mainIdNode = node.SelectSingleNode("gl-cor:account/gl-cor:accountMainID", xmlNsmgr);
                            var amountNode = node.SelectSingleNode("gl-cor:amount", xmlNsmgr);
                            var debitCreditCodeNode = node.SelectSingleNode("gl-cor:debitCreditCode", xmlNsmgr);
                            // Relative XPath reads children of this entryDetail only. A missing
                            // account id becomes empty, a missing amount 0, and a missing code an
                            // empty DebitCredit.
                            var accountTotal = new GroupedAccountTotal
                            {
                                AccountMainId = mainIdNode != null ? mainIdNode.InnerXml : string.Empty,
                                Amount = amountNode != null ? Convert.ToDecimal(amountNode.InnerXml.Replace(Constants.numGrpSep, Constants.numDecSep)) : 0,
                                DebitCredit = debitCreditCodeNode != null ? (debitCreditCodeNode.InnerXml.Equals("D") ? "1" : "2") : string.Empty
                            };

                            parsedAccountTotal.AccountTotals.Add(accountTotal);
                        }

                    }
                }
            }

            return parsedAccountTotal;
        }

        /// <summary>
        /// Converts ledger date text that is exactly yyyy-MM-dd; any other shape, extra time parts
        /// or empty text gives DateTime.MinValue instead of throwing.
        /// </summary>
        private static DateTime ParseLedgerDate(string date)
        {
            // The TryParseExact result is discarded, so callers cannot tell a failed parse from a
            // real MinValue.
            DateTime.TryParseExact(date, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var ledgerDate);

            return ledgerDate;
        }
    }
}
