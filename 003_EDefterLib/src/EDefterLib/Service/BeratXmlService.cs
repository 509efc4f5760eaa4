/*
 * Builds an XML document whose edefter:berat root wraps an XBRL instance made from the ledger held
 * by a DorlevelDefter; only for the MukellefMusavir sign type is a ds:SignatureValue added after
 * the instance. CreateBeratXml is the public entry and puts the tree together from private
 * helpers, which read _eDefter.Xbrl and the ConnectionParams settings. The order is schema
 * reference, one context with its segment, two units, then accountingEntries: document info,
 * entity information and an optional entry header of account totals. Most fact elements carry a
 * contextRef pointing at the single context id. Helpers that return null add nothing, because LINQ
 * to XML skips null content.
 */
using EDefterLib.DataModel;
using EDefterLib.db;
using EDefterLib.Enums;
using EDefterLib.utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace EDefterLib.Service
{
    /// <summary>
    /// Hidden from COM, so COM clients cannot see or create this type even when the assembly itself
    /// is COM visible.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class BeratXmlService
    {
        /// <summary>
        /// Ledger model that every helper reads. Its Xbrl, Context and AccountingEntries must be
        /// filled in before CreateBeratXml is called, or the first member access throws.
        /// </summary>
        private readonly DorlevelDefter _eDefter;
        /// <summary>
        /// Placed verbatim as the text of ds:SignatureValue, and only when the ledger's sign type
        /// is MukellefMusavir; for other sign types it is ignored.
        /// </summary>
        private readonly string _yevmiyeSignatureValue;

        /// <summary>
        /// Only stores its arguments and checks neither of them, so a null ledger shows up later as
        /// an exception inside CreateBeratXml.
        /// </summary>
        public BeratXmlService(DorlevelDefter defter, string yevmiyeSignatureValue)
        {
            _eDefter = defter;
            _yevmiyeSignatureValue = yevmiyeSignatureValue;
        }

        /// <summary>
        /// Returns a new document on each call. Because GetSegment puts a fresh GUID into the
        /// segment, two calls on the same ledger give documents that differ in that uniqueID.
        /// </summary>
        public XDocument CreateBeratXml()
        {
            // The declaration gives version 1.0 and UTF-8 with no standalone value, and the
            // processing instruction links the berat.xslt stylesheet. XDocument.Save writes the
            // declaration, but ToString leaves it out.
            XDocument xDoc =
                new XDocument(
                    new XDeclaration("1.0", "UTF-8", null),
                    new XProcessingInstruction("xml-stylesheet", "type=\"text/xsl\" href=\"berat.xslt\""));
            // Both branches build the same root, namespaces and xbrl child, and differ only in the
            // trailing SignatureValue sibling. Any change to the namespaces or children has to be
            // made in both branches.
            if (_eDefter.SignLedgerType == SignLedgerTypeEnum.MukellefMusavir)
            {
                // Root children here are the xbrl element followed by ds:SignatureValue, which
                // holds _yevmiyeSignatureValue as plain text.
                xDoc.Add(
            new XElement(
                Constants.EDefterXn + "berat",
                new XAttribute(XNamespace.Xmlns + "edefter", Constants.EDefterXn.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "xades", Constants.XadesXn.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "ds", Constants.DsXn.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "xsi", Constants.XsiXn.NamespaceName),
                new XAttribute(Constants.XsiXn + "schemaLocation",
                    "http://www.edefter.gov.tr ../xsd/edefter.xsd"),
                new XElement(
                    Constants.XbrliXn + "xbrl",
                    new XAttribute(XNamespace.Xmlns + "xbrli", Constants.XbrliXn.NamespaceName),
                    new XAttribute(XNamespace.Xmlns + "iso639", Constants.Iso639Xn.NamespaceName),
                    new XAttribute(XNamespace.Xmlns + "link", Constants.LinkXn.NamespaceName),
                    new XAttribute(XNamespace.Xmlns + "gl-bus", Constants.GlBusXn.NamespaceName),
                    new XAttribute(XNamespace.Xmlns + "xlink", Constants.XlinkXn.NamespaceName),
                    new XAttribute(XNamespace.Xmlns + "gl-cor", Constants.GlCorXn.NamespaceName),
                    new XAttribute(XNamespace.Xmlns + "gl-plt", Constants.GlPltXn.NamespaceName),
                    new XAttribute(XNamespace.Xmlns + "iso4217", Constants.Iso4217Xn.NamespaceName),
                    new XAttribute(XNamespace.Xmlns + "gl-muc", Constants.GlMucXn.NamespaceName),
                    GetSchemaRef(),
                    GetContext(),
                    GetUnits(),
                      GetAccountingEntries()
                    ),
            new XElement(Constants.DsXn + "SignatureValue", _yevmiyeSignatureValue)));

            }
            else
            {
                // Same tree as the first branch, but without any SignatureValue element.
                xDoc.Add(
                    new XElement(
                        Constants.EDefterXn + "berat",
                        new XAttribute(XNamespace.Xmlns + "edefter", Constants.EDefterXn.NamespaceName),
                        new XAttribute(XNamespace.Xmlns + "xades", Constants.XadesXn.NamespaceName),
                        new XAttribute(XNamespace.Xmlns + "ds", Constants.DsXn.NamespaceName),
                        new XAttribute(XNamespace.Xmlns + "xsi", Constants.XsiXn.NamespaceName),
                        new XAttribute(Constants.XsiXn + "schemaLocation",
                            "http://www.edefter.gov.tr ../xsd/edefter.xsd"),
                        new XElement(
                            Constants.XbrliXn + "xbrl",
                            new XAttribute(XNamespace.Xmlns + "xbrli", Constants.XbrliXn.NamespaceName),
                            new XAttribute(XNamespace.Xmlns + "iso639", Constants.Iso639Xn.NamespaceName),
                            new XAttribute(XNamespace.Xmlns + "link", Constants.LinkXn.NamespaceName),
                            new XAttribute(XNamespace.Xmlns + "gl-bus", Constants.GlBusXn.NamespaceName),
                            new XAttribute(XNamespace.Xmlns + "xlink", Constants.XlinkXn.NamespaceName),
                            new XAttribute(XNamespace.Xmlns + "gl-cor", Constants.GlCorXn.NamespaceName),
                            new XAttribute(XNamespace.Xmlns + "gl-plt", Constants.GlPltXn.NamespaceName),
                            new XAttribute(XNamespace.Xmlns + "iso4217", Constants.Iso4217Xn.NamespaceName),
                            new XAttribute(XNamespace.Xmlns + "gl-muc", Constants.GlMucXn.NamespaceName),
                            GetSchemaRef(),
                            GetContext(),
                            GetUnits(),
                            GetAccountingEntries()
                            )));
            }
            // The tree is returned as built; it is not checked against the schema named in
            // schemaLocation.
            return xDoc;
        }

        /// <summary>
        /// Every fact uses this attribute to point at the one context that GetContext emits, so the
        /// two must read the same Context.Id.
        /// </summary>
        private XAttribute GetContextRefAttribute()
        {
            return new XAttribute("contextRef", _eDefter.Xbrl.Context.Id);
        }

        /// <summary>
        /// The link:schemaRef element takes its xlink type and href straight from the model, with
        /// no defaults applied.
        /// </summary>
        private XElement GetSchemaRef()
        {
            return new XElement(Constants.LinkXn + "schemaRef",
                                  new XAttribute(Constants.XlinkXn + "type", _eDefter.Xbrl.SchemaRefType),
                                  new XAttribute(Constants.XlinkXn + "href", _eDefter.Xbrl.SchemaRefHref));
        }

        /// <summary>
        /// Emits the only context in the instance: its id, an entity identifier with its scheme,
        /// the segment from GetSegment, and an instant period.
        /// </summary>
        private XElement GetContext()
        {
            return new XElement(Constants.XbrliXn + "context",
            new XAttribute("id", _eDefter.Xbrl.Context.Id),
            new XElement(Constants.XbrliXn + "entity",
            new XElement(Constants.XbrliXn + "identifier", new XAttribute("scheme", _eDefter.Xbrl.Context.IdentifierScheme), _eDefter.Xbrl.Context.Identifier),
            GetSegment()),
            new XElement(Constants.XbrliXn + "period", new XElement(Constants.XbrliXn + "instant", _eDefter.Xbrl.Context.PeriodInstant)));
        }

        /// <summary>
        /// Emits exactly two units, the ledger currency first and then "countable". If GetUnit
        /// returns null for either id, reading Id throws.
        /// </summary>
        private List<XElement> GetUnits()
        {
            // This unit's id is also the unitRef that GetEntryDetails writes on each amount, so
            // both must come from LedgerCurrencyUnitId.
            var currencyUnit = _eDefter.Xbrl.GetUnit(_eDefter.LedgerCurrencyUnitId);
            // The id "countable" must match the literal in GetUnitRefAttribute, or the
            // numberOfEntries and measurableQuantity facts point at a unit that is not there.
            var countableUnit = _eDefter.Xbrl.GetUnit("countable");
            List<XElement> unitLists = new List<XElement>();
            unitLists.Add(new XElement(Constants.XbrliXn + "unit", new XAttribute("id", currencyUnit.Id), new XElement(Constants.XbrliXn + "measure", currencyUnit.Measure)));
            unitLists.Add(new XElement(Constants.XbrliXn + "unit", new XAttribute("id", countableUnit.Id), new XElement(Constants.XbrliXn + "measure", countableUnit.Measure)));
            return unitLists;
        }

        /// <summary>
        /// The children are documentInfo, entityInformation and entryHeader, in that order. When
        /// GetEntryHeader returns null, the entry header is left out.
        /// </summary>
        private XElement GetAccountingEntries()
        {
            return new XElement(Constants.GlCorXn + "accountingEntries",
                GetDocumentInfo(),
                GetEntityInformation(),
                GetEntryHeader());
        }

        /// <summary>
        /// Most children are gl-cor elements, but creator and sourceApplication use gl-bus. The
        /// optional gl-muc defaultCurrency comes last.
        /// </summary>
        private XElement GetDocumentInfo()
        {
            var documentInfo = _eDefter.Xbrl.AccountingEntries.DocumentInfo;

            // entriesComment always gets " beratı" appended; for example "X" becomes "X beratı". A
            // null comment leaves only the suffix.
            return new XElement(Constants.GlCorXn + "documentInfo",
                                new XElement(Constants.GlCorXn + "entriesType", GetContextRefAttribute(),
                                             documentInfo.EntryType),
                                new XElement(Constants.GlCorXn + "uniqueID", GetContextRefAttribute(),
                                             documentInfo.UniqueId),
                                new XElement(Constants.GlCorXn + "language", GetContextRefAttribute(),
                                             documentInfo.Language),
                                new XElement(Constants.GlCorXn + "creationDate", GetContextRefAttribute(),
                                             documentInfo.CreationDate),
                                new XElement(Constants.GlBusXn + "creator", GetContextRefAttribute(),
                                             documentInfo.Creator),
                                new XElement(Constants.GlCorXn + "entriesComment", GetContextRefAttribute(),
                                             documentInfo.EntriesComment + " beratı"),
                                new XElement(Constants.GlCorXn + "periodCoveredStart", GetContextRefAttribute(),
                                             documentInfo.PeriodCoverStart),
                                new XElement(Constants.GlCorXn + "periodCoveredEnd", GetContextRefAttribute(),
                                             documentInfo.PeriodCoverEnd),
                                new XElement(Constants.GlBusXn + "sourceApplication", GetContextRefAttribute(),
                                             documentInfo.SourceApplication),
                                GetDefaultCurrency());
        }

        /// <summary>
        /// Expects at least one organizational identifier, because index 0 is read without
        /// checking. Up to four organizationIdentifiers groups are written and later entries are
        /// dropped. For example, a count of 2 writes groups [0] and [1], with the two nulls
        /// skipped, and a count of 6 writes only the first four. Accountant entries come at the
        /// end.
        /// </summary>
        private XElement GetEntityInformation()
        {
            var entityInfo = _eDefter.Xbrl.AccountingEntries.EntityInformation;
            // The order of the children follows the order of the constructor arguments: phone,
            // fax, email, identifier groups, address, website, business description, fiscal year
            // bounds, then the accountants.
            return new XElement(Constants.GlCorXn + "entityInformation",
                                new XElement(Constants.GlBusXn + "entityPhoneNumber",
                                             new XElement(Constants.GlBusXn + "phoneNumberDescription",
                                                          GetContextRefAttribute(), entityInfo.PhoneNumberDescription),
                                             new XElement(Constants.GlBusXn + "phoneNumber", GetContextRefAttribute(),
                                                          entityInfo.PhoneNumber)),
                                new XElement(Constants.GlBusXn + "entityFaxNumberStructure",
                                             new XElement(Constants.GlBusXn + "entityFaxNumber",
                                                          GetContextRefAttribute(),
                                                          entityInfo.FaxNumber)),
                                new XElement(Constants.GlBusXn + "entityEmailAddressStructure",
                                             new XElement(Constants.GlBusXn + "entityEmailAddress",
                                                          GetContextRefAttribute(),
                                                          entityInfo.EmailAddress)),
                                new XElement(Constants.GlBusXn + "organizationIdentifiers",
                                             new XElement(Constants.GlBusXn + "organizationIdentifier",
                                                          GetContextRefAttribute(),
                                                          entityInfo.OrganizationalIdentifierInfos[0]
                                                              .OrganizationIdentifier),
                                             new XElement(Constants.GlBusXn + "organizationDescription",
                                                          GetContextRefAttribute(),
                                                          entityInfo.OrganizationalIdentifierInfos[0]
                                                              .OrganizationDescription)
                                    ),
                                entityInfo.OrganizationalIdentifierInfos.Count > 1 ?
                                new XElement(Constants.GlBusXn + "organizationIdentifiers",
                                             new XElement(Constants.GlBusXn + "organizationIdentifier",
                                                          GetContextRefAttribute(),
                                                          entityInfo.OrganizationalIdentifierInfos[1]
                                                              .OrganizationIdentifier),
                                             new XElement(Constants.GlBusXn + "organizationDescription",
                                                          GetContextRefAttribute(),
                                                          entityInfo.OrganizationalIdentifierInfos[1]
                                                              .OrganizationDescription)
                                    ) : null,
                                entityInfo.OrganizationalIdentifierInfos.Count > 2 ?
                                new XElement(Constants.GlBusXn + "organizationIdentifiers",
                                             new XElement(Constants.GlBusXn + "organizationIdentifier",
                                                          GetContextRefAttribute(),
                                                          entityInfo.OrganizationalIdentifierInfos[2]
                                                              .OrganizationIdentifier),
                                             new XElement(Constants.GlBusXn + "organizationDescription",
                                                          GetContextRefAttribute(),
                                                          entityInfo.OrganizationalIdentifierInfos[2]
                                                              .OrganizationDescription)
                                    ) : null,
                                entityInfo.OrganizationalIdentifierInfos.Count > 3 ?
                                new XElement(Constants.GlBusXn + "organizationIdentifiers",
                                             new XElement(Constants.GlBusXn + "organizationIdentifier",
                                                          GetContextRefAttribute(),
                                                          entityInfo.OrganizationalIdentifierInfos[3]
                                                              .OrganizationIdentifier),
                                             new XElement(Constants.GlBusXn + "organizationDescription",
                                                          GetContextRefAttribute(),
                                                          entityInfo.OrganizationalIdentifierInfos[3]
                                                              .OrganizationDescription)
                                    ) : null,
                                new XElement(Constants.GlBusXn + "organizationAddress",
                                             new XElement(Constants.GlBusXn + "organizationBuildingNumber",
                                                          GetContextRefAttribute(),
                                                          entityInfo.BuildingNumber),
                                             new XElement(Constants.GlBusXn + "organizationAddressStreet",
                                                          GetContextRefAttribute(),
                                                          entityInfo.AddressStreet),
                                             new XElement(Constants.GlBusXn + "organizationAddressStreet2",
                                                          GetContextRefAttribute(),
                                                          entityInfo.AddressStreet2),
                                             new XElement(Constants.GlBusXn + "organizationAddressCity",
                                                          GetContextRefAttribute(),
                                                          entityInfo.AddressCity),
                                             new XElement(Constants.GlBusXn + "organizationAddressZipOrPostalCode",
                                                          GetContextRefAttribute(),
                                                          entityInfo.AddressZipOrPostalCode),
                                             new XElement(Constants.GlBusXn + "organizationAddressCountry",
                                                          GetContextRefAttribute(), entityInfo.AddressCountry)
                                    ),
                                new XElement(Constants.GlBusXn + "entityWebSite",
                                             new XElement(Constants.GlBusXn + "webSiteURL",
                                                          GetContextRefAttribute(), entityInfo.WebSiteUrl)),
                                new XElement(Constants.GlBusXn + "businessDescription",
                                             GetContextRefAttribute(), entityInfo.BusinessDescription),
                                new XElement(Constants.GlBusXn + "fiscalYearStart", GetContextRefAttribute(),
                                             entityInfo.FiscalYearStart),
                                new XElement(Constants.GlBusXn + "fiscalYearEnd", GetContextRefAttribute(),
                                             entityInfo.FiscalYearEnd),

                                GetAccountantInformations()
                    );
        }

        /// <summary>
        /// Returns null when the list is null or empty, so no accountant element is written.
        /// Otherwise it returns one accountantInformation element per entry, in enumeration order.
        /// </summary>
        private List<XElement> GetAccountantInformations()
        {
            // The null test has to come before Any(), which throws on a null source.
            if (_eDefter.Xbrl.AccountingEntries.EntityInformation.AccountantInformations == null || !_eDefter.Xbrl.AccountingEntries.EntityInformation.AccountantInformations.Any()) return null;
            var xElements = new List<XElement>();
            foreach (var acc in _eDefter.Xbrl.AccountingEntries.EntityInformation.AccountantInformations)
            {
                // The address, engagement description and contact details are nested the same way
                // as the entity's own fields, and each leaf carries the shared contextRef.
                var accountantInfoXml =
                    new XElement(Constants.GlBusXn + "accountantInformation",
                                 new XElement(Constants.GlBusXn + "accountantName", GetContextRefAttribute(),
                                              acc.AccountantName),
                                 new XElement(Constants.GlBusXn + "accountantAddress",
                                              new XElement(Constants.GlBusXn + "accountantBuildingNumber",
                                                           GetContextRefAttribute(), acc.BuildingNumber),
                                              new XElement(Constants.GlBusXn + "accountantStreet",
                                                           GetContextRefAttribute(), acc.AddressStreet),
                                              new XElement(Constants.GlBusXn + "accountantAddressStreet2",
                                                           GetContextRefAttribute(), acc.AddressStreet2),
                                              new XElement(Constants.GlBusXn + "accountantCity",
                                                           GetContextRefAttribute(), acc.AddressCity),
                                              new XElement(Constants.GlBusXn + "accountantCountry",
                                                           GetContextRefAttribute(), acc.AddressCountry),
                                              new XElement(Constants.GlBusXn + "accountantZipOrPostalCode",
                                                           GetContextRefAttribute(), acc.AddressZipOrPostalCode)
                                     ),
                                 new XElement(Constants.GlBusXn + "accountantEngagementTypeDescription",
                                              GetContextRefAttribute(),
                                              acc.EngagementTypeDescription),
                                 new XElement(Constants.GlBusXn + "accountantContactInformation",
                                              new XElement(Constants.GlBusXn + "accountantContactPhone",
                                                           new XElement(
                                                               Constants.GlBusXn +
                                                               "accountantContactPhoneNumberDescription",
                                                               GetContextRefAttribute(), acc.PhoneNumberDescription),
                                                           new XElement(Constants.GlBusXn + "accountantContactPhoneNumber",
                                                                        GetContextRefAttribute(), acc.PhoneNumber)),
                                              new XElement(Constants.GlBusXn + "accountantContactFax",
                                                           new XElement(
                                                               Constants.GlBusXn + "accountantContactFaxNumber",
                                                               GetContextRefAttribute(),
                                                               acc.FaxNumber)),
                                              new XElement(Constants.GlBusXn + "accountantContactEmail",
                                                           new XElement(
                                                               Constants.GlBusXn + "accountantContactEmailAddress",
                                                               GetContextRefAttribute(),
                                                               acc.EmailAddress))
                                     )
                        );
                xElements.Add(accountantInfoXml);
            }
            return xElements;
        }

        /// <summary>
        /// Writes defaultCurrency only if some entry detail in any header has a non-empty
        /// AmountCurrency. The value written is the ledger's LedgerCurrencyMeasure, not the
        /// currency of that detail.
        /// </summary>
        private XElement GetDefaultCurrency()
        {
            // Nested Any calls stop at the first match. If every detail's currency is null or
            // empty, for example "" and null, the result is false.
            var doesAnyEntriesHasAnyAmountcurrency =
                _eDefter.Xbrl.AccountingEntries.EntryHeaders.Any(t =>
                    t.EntryDetails.Any(d => !string.IsNullOrEmpty(d.AmountCurrency)));
            // Returning null leaves defaultCurrency out of documentInfo.
            if (!doesAnyEntriesHasAnyAmountcurrency) return null;
            return new XElement(Constants.GlMucXn + "defaultCurrency", GetContextRefAttribute(),
                _eDefter.LedgerCurrencyMeasure);
        }

        /// <summary>
        /// Used on numberOfEntries and measurableQuantity in the segment, which are count values
        /// rather than money amounts.
        /// </summary>
        private XAttribute GetUnitRefAttribute()
        {
            return new XAttribute("unitRef", "countable");
        }

        /// <summary>
        /// numberOfEntries is left out for BuyukDefter ledgers and otherwise holds
        /// EntryHeaders.Count. uniqueID is a new GUID string each call. The identifierAuthorityCode
        /// literal is added only when the account detail type is WithoutDetail. measurableQuantity
        /// is written from its string form with the countable unit.
        /// </summary>
        private XElement GetSegment()
        {
            return new XElement(Constants.XbrliXn + "segment",
                                _eDefter.DefterType == DefterTypeEnum.BuyukDefter ? null :
                                new XElement(Constants.GlBusXn + "numberOfEntries",
                                    GetContextRefAttribute(), GetUnitRefAttribute(),
                                             _eDefter.Xbrl.AccountingEntries.EntryHeaders.Count),
                                new XElement(Constants.GlCorXn + "uniqueID", GetContextRefAttribute(),
                                             Guid.NewGuid().ToString()),
                                ConnectionParams.AccountDetailType == AccountDetailType.WithoutDetail ?
                                new XElement(Constants.GlCorXn + "identifierAuthorityCode", GetContextRefAttribute(), "VERGI_DETAYSIZ") : null,
                                new XElement(Constants.GlBusXn + "measurableQuantity",
                                             GetContextRefAttribute(), GetUnitRefAttribute(),
                                             _eDefter.Xbrl.AccountingEntries.DocumentInfo.MeasurableQuantityAsString));
        }



        /// <summary>
        /// By De Morgan the guard returns null when the detail type is WithoutDetail or the ledger
        /// is EnvanterDefter. For example, a detailed BuyukDefter gets a header, while an
        /// EnvanterDefter never does, whatever the detail setting.
        /// </summary>
        private XElement GetEntryHeader()
        {
            if (!(ConnectionParams.AccountDetailType != AccountDetailType.WithoutDetail && _eDefter.DefterType != DefterTypeEnum.EnvanterDefter))
            {
                return null;
            }
            // Builds a single header with a "standard" qualifier. If no totals match, the header
            // holds only the qualifier.
            return
                new XElement(Constants.GlCorXn + "entryHeader", 
                    new XElement(Constants.GlCorXn + "qualifierEntry", GetContextRefAttribute(), "standard"),
                                GetEntryDetails()
                    );
        }


        private List<XElement> GetEntryDetails()
        {
            var entryDetails = new List<XElement>();
            // Line numbers start at 1 and run on across all matches, not per account.
            int lineNumber = 1;
            // Null totals skip both loops, so an empty list comes back and the header contains
            // only its qualifier.
            if (_eDefter.AccountTotals != null)
                foreach (var taxDetailAccount in ConnectionParams.TaxDetailAccounts)
                    foreach (var groupedAccTotal in _eDefter.AccountTotals)
                    {
                        // Only totals whose main account id equals the configured account are
                        // written. Other totals are dropped.
                        if (groupedAccTotal.AccountMainId.Equals(taxDetailAccount))
                        {

                            // Each detail holds the line number, the account, an amount with
                            // decimals "INF" in the ledger currency unit, a debit or credit code,
                            // and xbrlInclude "period_change".
                            var entryDetailXml = new XElement(Constants.GlCorXn + "entryDetail",
                                                              new XElement(Constants.GlCorXn + "lineNumber",
                                                                           GetContextRefAttribute(), lineNumber),
                                                              GetAccount(groupedAccTotal),
                                                              new XElement(Constants.GlCorXn + "amount",
                                                                        GetContextRefAttribute(), new XAttribute("decimals", "INF"),
                                                                           new XAttribute("unitRef", _eDefter.LedgerCurrencyUnitId), groupedAccTotal.AmountAsString),
                                                              new XElement(Constants.GlCorXn + "debitCreditCode",
                                                                           GetContextRefAttribute(),
                                                                           groupedAccTotal.DebitCreditCode),
                                                              new XElement(Constants.GlCorXn + "xbrlInfo", new XElement(Constants.GlCorXn + "xbrlInclude", GetContextRefAttribute(), "period_change"))
                                                   );
                            // Incremented only after a match, so the numbering stays without gaps.
                            lineNumber++;
                            entryDetails.Add(entryDetailXml);
                        }
                    }
            
            
            return entryDetails;
        }

        /// <summary>
        /// Writes only the main account id and description, and both carry the shared contextRef.
        /// </summary>
        private XElement GetAccount(GroupedAccountTotal groupedAccountTotal)
        {
            return new XElement(Constants.GlCorXn + "account",
                                new XElement(Constants.GlCorXn + "accountMainID",
                                             GetContextRefAttribute(), groupedAccountTotal.AccountMainId),
                                new XElement(Constants.GlCorXn + "accountMainDescription",
                                             GetContextRefAttribute(), groupedAccountTotal.AccountMainDescription));
        }
    }
}
