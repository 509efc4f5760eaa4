/*
 * Builds a ledger-report XML document: a defterraporu root, with an xml-stylesheet instruction,
 * wrapping one XBRL instance made from a DorlevelDefter and a list of grouped account
 * descriptions. CreateDefterRaporBeratXml is the only public entry point; it nests the results of
 * the private builders in a fixed order: schemaRef, context, units, then accountingEntries. Fact
 * elements carry a contextRef equal to the single context id written by GetContext, and every
 * amount uses the ledger currency unit id, so the emitted context and units must match those
 * references. Both inputs are held read-only after construction; each call builds a new document
 * and, for DefterRaporBerat ledgers, a fresh GUID in the segment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EDefterLib.DataModel;
using System.Xml.Linq;
using EDefterLib.utils;
using EDefterLib.Enums;
using System.Runtime.InteropServices;
using System.Data;

namespace EDefterLib.Service
{
    /// <summary>
    /// Excluded from COM type export, so this class is used only from .NET code.
    /// </summary>
    [ComVisible(false)]
    public class DefterRaporBeratXmlService
    {
        /// <summary>
        /// Source ledger; every builder below reads from it, mainly from its Xbrl part and from
        /// AccountTotals for the report lines.
        /// </summary>
        private readonly DorlevelDefter _eDefter;
        /// <summary>
        /// Description lookup used by GetAccount, matched to totals on AccountMainId.
        /// </summary>
        private readonly List<GroupedAccountInfo> _GroupedAccountInfos;
        /// <summary>
        /// Neither argument is checked here; both are first read when CreateDefterRaporBeratXml
        /// runs.
        /// </summary>
        public DefterRaporBeratXmlService(DorlevelDefter defter, List<GroupedAccountInfo> groupedAccountInfos)
        {
            _eDefter = defter;
            _GroupedAccountInfos = groupedAccountInfos;
        }

        /// <summary>
        /// The XDocument content follows argument order, so the order of the builder calls inside
        /// xbrl is the order of the output elements. The xmlns attributes on the root and xbrl
        /// elements give LINQ to XML the prefixes it writes for each namespace. A null builder
        /// result is skipped, and a list result is added item by item.
        /// </summary>
        public XDocument CreateDefterRaporBeratXml()
        {
            XDocument xDocument = new XDocument(new XDeclaration("1.0", "UTF-8", null));
            // The stylesheet href is relative, so a viewer resolves defterraporu.xslt next to
            // wherever the document is saved.
            xDocument.Add(new XProcessingInstruction("xml-stylesheet", "type=\"text/xsl\" href=\"" + "defterraporu.xslt" + "\""));
            xDocument.Add(new XElement(Constants.EDefterXn + "defterraporu",
                                            new XAttribute(XNamespace.Xmlns + "edefter", Constants.EDefterXn.NamespaceName),
                                            new XAttribute(XNamespace.Xmlns + "xades", Constants.XadesXn.NamespaceName),
                                            new XAttribute(XNamespace.Xmlns + "ds", Constants.DsXn.NamespaceName),
                                            new XAttribute(XNamespace.Xmlns + "xsi", Constants.XsiXn.NamespaceName),
                                            new XAttribute(Constants.XsiXn + "schemaLocation", "http://www.edefter.gov.tr ../xsd/edefter.xsd"),
                                            new XElement(Constants.XbrliXn + "xbrl",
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
                                                GetAccountingEntries())
                                            )
            );
            return xDocument;
        }

        /// <summary>
        /// A new attribute is made per fact element. Its value must stay equal to the id written in
        /// GetContext, or the facts reference a context that does not exist.
        /// </summary>
        private XAttribute GetContextRefAttribute()
        {
            return new XAttribute("contextRef", _eDefter.Xbrl.Context.Id);
        }

        /// <summary>
        /// Type and href come straight from the ledger's Xbrl settings, with no defaulting.
        /// </summary>
        private XElement GetSchemaRef()
        {
            return new XElement(Constants.LinkXn + "schemaRef",
                    new XAttribute(Constants.XlinkXn + "type", _eDefter.Xbrl.SchemaRefType),
                    new XAttribute(Constants.XlinkXn + "href", _eDefter.Xbrl.SchemaRefHref));
        }

        /// <summary>
        /// Writes the single context that every contextRef points to: an entity identifier with its
        /// scheme, the segment from GetSegment, and an instant period rather than a start and end
        /// pair.
        /// </summary>
        private XElement GetContext()
        {
            return new XElement(Constants.XbrliXn + "context",
                    new XAttribute("id", _eDefter.Xbrl.Context.Id),
                    new XElement(Constants.XbrliXn + "entity",
                                new XElement(Constants.XbrliXn + "identifier",
                                                new XAttribute("scheme", _eDefter.Xbrl.Context.IdentifierScheme),
                                                _eDefter.Xbrl.Context.Identifier),
                                            GetSegment()),
                    new XElement(Constants.XbrliXn + "period",
                        new XElement(Constants.XbrliXn + "instant",
                                            _eDefter.Xbrl.Context.PeriodInstant)));
        }

        /// <summary>
        /// Both units must exist, because Id and Measure are read from each lookup result with no
        /// null handling. The ledger currency unit is written first, then the fixed countable unit,
        /// and the list is flattened into xbrl by the caller.
        /// </summary>
        private List<XElement> GetUnits()
        {
            var ledcu = _eDefter.Xbrl.GetUnit(_eDefter.LedgerCurrencyUnitId);
            var countable = _eDefter.Xbrl.GetUnit("countable");

            XElement defLedgerCurrencyUnitIdElement = new XElement(Constants.XbrliXn + "unit",
                        new XAttribute("id", ledcu.Id), new XElement(Constants.XbrliXn + "measure", ledcu.Measure));

            XElement countableElement = new XElement(Constants.XbrliXn + "unit",
                    new XAttribute("id", countable.Id), new XElement(Constants.XbrliXn + "measure", countable.Measure));

            List<XElement> xElements = new List<XElement>
            {
                defLedgerCurrencyUnitIdElement,
                countableElement
            };
            return xElements;
        }

        /// <summary>
        /// A single accountingEntries element in document info, entity information, entry header
        /// order.
        /// </summary>
        private XElement GetAccountingEntries()
        {
            return new XElement(Constants.GlCorXn + "accountingEntries",
                        GetDocumentInfo(),
                        GetEntityInformation(),
                        GetEntryHeader());
        }

        /// <summary>
        /// Each field gets its own contextRef. GetDefaultCurrency goes last and may be null, in
        /// which case no defaultCurrency element appears.
        /// </summary>
        private XElement GetDocumentInfo()
        {
            DocumentInfo documentInfo = _eDefter.Xbrl.AccountingEntries.DocumentInfo;
            return new XElement(Constants.GlCorXn + "documentInfo",
                        new XElement(Constants.GlCorXn + "entriesType", GetContextRefAttribute(), documentInfo.EntryType),
                        new XElement(Constants.GlCorXn + "uniqueID", GetContextRefAttribute(), documentInfo.UniqueId),
                        new XElement(Constants.GlCorXn + "language", GetContextRefAttribute(), documentInfo.Language),
                        new XElement(Constants.GlCorXn + "creationDate", GetContextRefAttribute(), documentInfo.CreationDate),
                        new XElement(Constants.GlBusXn + "creator", GetContextRefAttribute(), documentInfo.Creator),
                        new XElement(Constants.GlCorXn + "entriesComment", GetContextRefAttribute(), documentInfo.EntriesComment),
                        new XElement(Constants.GlCorXn + "periodCoveredStart", GetContextRefAttribute(), documentInfo.PeriodCoverStart),
                        new XElement(Constants.GlCorXn + "periodCoveredEnd", GetContextRefAttribute(), documentInfo.PeriodCoverEnd),
                        new XElement(Constants.GlBusXn + "sourceApplication", GetContextRefAttribute(), documentInfo.SourceApplication),
                        GetDefaultCurrency()
                        );
        }

        /// <summary>
        /// OrganizationalIdentifierInfos must contain at least one item, since index 0 is read
        /// without a check. Items 1 to 3 are written only when present, and later items are never
        /// written. For example, with Count 2 the first two blocks are built, while the Count &gt;
        /// 2 and Count &gt; 3 branches give null, which the constructor ignores. Accountant blocks
        /// from GetAccountantInformations are appended after the fiscal year elements.
        /// </summary>
        private XElement GetEntityInformation()
        {
            EntityInformation entityInformation = _eDefter.Xbrl.AccountingEntries.EntityInformation;
            return new XElement(Constants.GlCorXn + "entityInformation",
                        new XElement(Constants.GlBusXn + "entityPhoneNumber",
                                new XElement(Constants.GlBusXn + "phoneNumberDescription", GetContextRefAttribute(), entityInformation.PhoneNumberDescription),
                            new XElement(Constants.GlBusXn + "phoneNumber", GetContextRefAttribute(), entityInformation.PhoneNumber)),
                        new XElement(Constants.GlBusXn + "entityFaxNumberStructure",
                             new XElement(Constants.GlBusXn + "entityFaxNumber", GetContextRefAttribute(), entityInformation.FaxNumber)),
                        new XElement(Constants.GlBusXn + "entityEmailAddressStructure",
                              new XElement(Constants.GlBusXn + "entityEmailAddress", GetContextRefAttribute(), entityInformation.EmailAddress)),
                        new XElement(Constants.GlBusXn + "organizationIdentifiers",
                                new XElement(Constants.GlBusXn + "organizationIdentifier", GetContextRefAttribute(), entityInformation.OrganizationalIdentifierInfos[0].OrganizationIdentifier),
                                new XElement(Constants.GlBusXn + "organizationDescription", GetContextRefAttribute(), entityInformation.OrganizationalIdentifierInfos[0].OrganizationDescription)),
                        entityInformation.OrganizationalIdentifierInfos.Count > 1 ? new XElement(Constants.GlBusXn + "organizationIdentifiers",
                                new XElement(Constants.GlBusXn + "organizationIdentifier", GetContextRefAttribute(), entityInformation.OrganizationalIdentifierInfos[1].OrganizationIdentifier),
                                new XElement(Constants.GlBusXn + "organizationDescription", GetContextRefAttribute(), entityInformation.OrganizationalIdentifierInfos[1].OrganizationDescription)) : null,
                        entityInformation.OrganizationalIdentifierInfos.Count > 2 ? new XElement(Constants.GlBusXn + "organizationIdentifiers",
                                new XElement(Constants.GlBusXn + "organizationIdentifier", GetContextRefAttribute(), entityInformation.OrganizationalIdentifierInfos[2].OrganizationIdentifier),
                                new XElement(Constants.GlBusXn + "organizationDescription", GetContextRefAttribute(), entityInformation.OrganizationalIdentifierInfos[2].OrganizationDescription)) : null,
                        entityInformation.OrganizationalIdentifierInfos.Count > 3 ? new XElement(Constants.GlBusXn + "organizationIdentifiers",
                                new XElement(Constants.GlBusXn + "organizationIdentifier", GetContextRefAttribute(), entityInformation.OrganizationalIdentifierInfos[3].OrganizationIdentifier),
                                new XElement(Constants.GlBusXn + "organizationDescription", GetContextRefAttribute(), entityInformation.OrganizationalIdentifierInfos[3].OrganizationDescription)) : null,
                        new XElement(Constants.GlBusXn + "organizationAddress",
                                    new XElement(Constants.GlBusXn + "organizationBuildingNumber", GetContextRefAttribute(), entityInformation.BuildingNumber),
                                    new XElement(Constants.GlBusXn + "organizationAddressStreet", GetContextRefAttribute(), entityInformation.AddressStreet),
                                    new XElement(Constants.GlBusXn + "organizationAddressStreet2", GetContextRefAttribute(), entityInformation.AddressStreet2),
                                    new XElement(Constants.GlBusXn + "organizationAddressCity", GetContextRefAttribute(), entityInformation.AddressCity),
                                    new XElement(Constants.GlBusXn + "organizationAddressZipOrPostalCode", GetContextRefAttribute(), entityInformation.AddressZipOrPostalCode),
                                    new XElement(Constants.GlBusXn + "organizationAddressCountry", GetContextRefAttribute(), entityInformation.AddressCountry)),
                        new XElement(Constants.GlBusXn + "entityWebSite",
                              new XElement(Constants.GlBusXn + "webSiteURL", GetContextRefAttribute(), entityInformation.WebSiteUrl)),
                        new XElement(Constants.GlBusXn + "businessDescription", GetContextRefAttribute(), entityInformation.BusinessDescription),
                        new XElement(Constants.GlBusXn + "fiscalYearStart", GetContextRefAttribute(), entityInformation.FiscalYearStart),
                        new XElement(Constants.GlBusXn + "fiscalYearEnd", GetContextRefAttribute(), entityInformation.FiscalYearEnd),
                        GetAccountantInformations()
            );
        }

        /// <summary>
        /// Returning null for a missing or empty list means no accountantInformation element is
        /// added at all, not an empty one. Otherwise there is one element per accountant, in list
        /// order, each with address, engagement type and contact sub-structures.
        /// </summary>
        private List<XElement> GetAccountantInformations()
        {
            if (_eDefter.Xbrl.AccountingEntries.EntityInformation.AccountantInformations == null || !_eDefter.Xbrl.AccountingEntries.EntityInformation.AccountantInformations.Any()) return null;

            List<XElement> xElements = new List<XElement>();
            foreach (AccountantInformation accountantInformation in _eDefter.Xbrl.AccountingEntries.EntityInformation.AccountantInformations)
            {
                XElement xElement = new XElement(Constants.GlBusXn + "accountantInformation",
                                        new XElement(Constants.GlBusXn + "accountantName", GetContextRefAttribute(), accountantInformation.AccountantName),
                                        new XElement(Constants.GlBusXn + "accountantAddress",
                                                        new XElement(Constants.GlBusXn + "accountantBuildingNumber", GetContextRefAttribute(), accountantInformation.BuildingNumber),
                                                        new XElement(Constants.GlBusXn + "accountantStreet", GetContextRefAttribute(), accountantInformation.AddressStreet),
                                                        new XElement(Constants.GlBusXn + "accountantAddressStreet2", GetContextRefAttribute(), accountantInformation.AddressStreet2),
                                                        new XElement(Constants.GlBusXn + "accountantCity", GetContextRefAttribute(), accountantInformation.AddressCity),
                                                        new XElement(Constants.GlBusXn + "accountantCountry", GetContextRefAttribute(), accountantInformation.AddressCountry),
                                                        new XElement(Constants.GlBusXn + "accountantZipOrPostalCode", GetContextRefAttribute(), accountantInformation.AddressZipOrPostalCode)),
                                        new XElement(Constants.GlBusXn + "accountantEngagementTypeDescription", GetContextRefAttribute(), accountantInformation.EngagementTypeDescription),
                                        new XElement(Constants.GlBusXn + "accountantContactInformation",
                                                        new XElement(Constants.GlBusXn + "accountantContactPhone",
                                                                        new XElement(Constants.GlBusXn + "accountantContactPhoneNumberDescription", GetContextRefAttribute(), accountantInformation.PhoneNumberDescription),
                                                                        new XElement(Constants.GlBusXn + "accountantContactPhoneNumber", GetContextRefAttribute(), accountantInformation.PhoneNumber)),
                                                                new XElement(Constants.GlBusXn + "accountantContactFax",
                                                                new XElement(Constants.GlBusXn + "accountantContactFaxNumber", GetContextRefAttribute(), accountantInformation.FaxNumber)),
                                                                new XElement(Constants.GlBusXn + "accountantContactEmail", new XElement(Constants.GlBusXn + "accountantContactEmailAddress", GetContextRefAttribute(), accountantInformation.EmailAddress))));
                xElements.Add(xElement);
            }
            return xElements;
        }

        /// <summary>
        /// The check reads the ledger's EntryHeaders, not the AccountTotals that make the report
        /// lines. defaultCurrency is written, with LedgerCurrencyMeasure as its value, only if at
        /// least one entry detail in any header has a non-empty AmountCurrency. If none does, null
        /// is returned and the element is omitted.
        /// </summary>
        private XElement GetDefaultCurrency()
        {
            return _eDefter.Xbrl.AccountingEntries.EntryHeaders.Any(t => t.EntryDetails.Any(d => !string.IsNullOrEmpty(d.AmountCurrency))) == false ? null : new XElement(Constants.GlMucXn + "defaultCurrency", GetContextRefAttribute(), _eDefter.LedgerCurrencyMeasure);
        }

        private XAttribute GetUnitRefAttribute()
        {
            return new XAttribute("unitRef", "countable");
        }

        /// <summary>
        /// For DefterRaporBerat ledgers the segment holds a uniqueID with a newly generated GUID,
        /// so two builds from the same input differ there. For other types the segment element is
        /// written empty.
        /// </summary>
        private XElement GetSegment()
        {
            return new XElement(Constants.XbrliXn + "segment",
                _eDefter.DefterType == DefterTypeEnum.DefterRaporBerat ? new XElement(Constants.GlCorXn + "uniqueID", GetContextRefAttribute(), Guid.NewGuid().ToString()) : null);
        }

        /// <summary>
        /// All report lines go under one entryHeader marked with the qualifier standard.
        /// </summary>
        private XElement GetEntryHeader()
        {
            return new XElement(Constants.GlCorXn + "entryHeader",
                        new XElement(Constants.GlCorXn + "qualifierEntry", GetContextRefAttribute(), "standard"),
                        GetEntryDetails()
            );
        }

        /// <summary>
        /// Each AccountTotals item becomes one entryDetail, in collection order. An empty
        /// collection leaves the header with only its qualifier.
        /// </summary>
        private List<XElement> GetEntryDetails()
        {
            List<XElement> xElements = new List<XElement>();
            // Line numbers start at 1 and follow iteration order; for three totals they are 1, 2
            // and 3.
            int lineNumber = 1;

            // This one attribute object is passed to every amount. LINQ to XML copies an attribute
            // that already has a parent, so each amount ends up with its own unitRef.
            XAttribute unitAttribute = new XAttribute("unitRef", _eDefter.LedgerCurrencyUnitId);   // uniqueID unitRef MUTLAK EŞİT OLACAK XBRL DOSYASINDAKİ UNITREF ID İLE

            foreach (var groupedAccountTotal in _eDefter.AccountTotals)
            {

                // The amount is written from AmountAsString with decimals INF, meaning the value
                // is exact. documentApplyToNumber carries DebitCreditCount as text, and
                // xbrlInclude marks each line as period_change.
                XElement xElement = new XElement(Constants.GlCorXn + "entryDetail",
                                new XElement(Constants.GlCorXn + "lineNumber", GetContextRefAttribute(), lineNumber),
                                GetAccount(groupedAccountTotal),
                                new XElement(Constants.GlCorXn + "amount", GetContextRefAttribute(), new XAttribute("decimals", "INF"), unitAttribute, groupedAccountTotal.AmountAsString),
                                new XElement(Constants.GlCorXn + "debitCreditCode", GetContextRefAttribute(), groupedAccountTotal.DebitCreditCode),
                                new XElement(Constants.GlCorXn + "documentApplyToNumber", GetContextRefAttribute(), groupedAccountTotal.DebitCreditCount.ToString()),
                                new XElement(Constants.GlCorXn + "xbrlInfo",
                                                new XElement(Constants.GlCorXn + "xbrlInclude", GetContextRefAttribute(), "period_change"))
                );

                // Incremented after the element is built, so the first detail keeps number 1.
                lineNumber++;
                xElements.Add(xElement);
            }

            return xElements;
        }

        /// <summary>
        /// Picks the account description: the AccountMainDesc of the first GroupedAccountInfo with
        /// the same AccountMainId, if that text is non-empty. Otherwise it falls back to the
        /// total's own AccountMainDescription, for example when no info matches or the matching
        /// info has an empty description.
        /// </summary>
        private XElement GetAccount(GroupedAccountTotal groupedAccountTotal)
        {
            // Any and the Where/First below each scan the list linearly, so with duplicate ids
            // only the first match is used.
            bool isExistAny = _GroupedAccountInfos.Any(t => t.AccountMainId == groupedAccountTotal.AccountMainId);

            string title = string.Empty;
            if (isExistAny)
            {
                GroupedAccountInfo grb = _GroupedAccountInfos.Where(t => t.AccountMainId == groupedAccountTotal.AccountMainId).First();

                if (grb != null)
                {
                    title = grb.AccountMainDesc;
                }
            }

            // The main id is written as given by the total, with no lookup or reformatting.
            var acm = new XElement(Constants.GlCorXn + "accountMainID", GetContextRefAttribute(), groupedAccountTotal.AccountMainId);

            return new XElement(Constants.GlCorXn + "account",
                    acm,
                            new XElement(Constants.GlCorXn + "accountMainDescription", GetContextRefAttribute(), !string.IsNullOrEmpty(title) ? title : groupedAccountTotal.AccountMainDescription)
            );
        }
    }
}
