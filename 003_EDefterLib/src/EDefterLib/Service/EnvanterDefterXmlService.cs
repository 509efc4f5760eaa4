/*
 * Builds an XBRL GL inventory ledger XML document from the data held in a DorlevelDefter.
 * CreateEnvanterXml is the single public entry point: it assembles a root defter element whose
 * xbrl child holds, in order, the schema reference, one context, two units and the accounting
 * entries. Each private Get method builds one subtree from the matching part of _eDefter. Every
 * fact element gets a contextRef pointing at the one context's id, and amount or counter facts
 * point at the units built in GetUnits. Methods return null or lists where content is optional,
 * and LINQ to XML skips null content and flattens lists.
 */
using System;
using EDefterLib.DataModel;
using EDefterLib.utils;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace EDefterLib.Service
{
    /// <summary>
    /// Kept out of COM exposure. An instance wraps one defter and only reads from it, so
    /// CreateEnvanterXml can be called more than once and builds a new document each time.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class EnvanterDefterXmlService
    {
        /// <summary>
        /// Source of every value written. Its Xbrl, LedgerCurrencyUnitId, LedgerCurrencyMeasure and
        /// LastFisNo members are read throughout.
        /// </summary>
        private readonly DorlevelDefter _eDefter;
        /// <summary>
        /// No null check is made here, so a null defter only fails later, when CreateEnvanterXml
        /// first dereferences it.
        /// </summary>
        public EnvanterDefterXmlService(DorlevelDefter defter)
        {
            _eDefter = defter;
        }
        public XDocument CreateEnvanterXml()
        {
            // The XML declaration is stored on the document. XDocument.Save writes it, but
            // XDocument.ToString leaves it out.
            var xdoc = new XDocument(new XDeclaration("1.0", "UTF-8", null));
            // Added before the root element so the stylesheet instruction comes ahead of it in the
            // output.
            xdoc.Add(new XProcessingInstruction("xml-stylesheet", "type=\"text/xsl\" href=\"envanter.xslt\""));
            // The xmlns attributes pin the prefixes used on serialization. Without them LINQ to
            // XML would make up prefixes such as p1. The order of the xbrl children follows the
            // argument order: schemaRef, context, the unit list, then accountingEntries.
            xdoc.Add(new XElement(Constants.EDefterXn + "defter",
                new XAttribute(XNamespace.Xmlns + "edefter", Constants.EDefterXn.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "xades", Constants.XadesXn.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "ds", Constants.DsXn.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "xsi", Constants.XsiXn.NamespaceName),
                new XAttribute(Constants.XsiXn + "schemaLocation", "http://www.edefter.gov.tr ../xsd/envanter.xsd"),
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
                    new XAttribute(Constants.XsiXn + "schemaLocation", "http://www.xbrl.org/int/gl/plt/2006-10-25 ../xsd/2006-10-25/plt/case-c-b/gl-plt-2006-10-25.xsd"),
                            GetSchemaRef(),
                            GetContext(),
                            GetUnits(),
                        GetAccountingEntries()
                    )
                ));
            return xdoc;
        }
        /// <summary>
        /// Every fact element calls this so it carries a contextRef equal to the id written on the
        /// context element in GetContext. That tie is what links each fact to the entity and
        /// period.
        /// </summary>
        private XAttribute GetContextRefAttribute()
        {
            return new XAttribute("contextRef", _eDefter.Xbrl.Context.Id);
        }
        /// <summary>
        /// Both xlink attribute values come straight from the Xbrl model, with no defaults.
        /// </summary>
        private XElement GetSchemaRef()
        {
            return new XElement(Constants.LinkXn + "schemaRef",
                new XAttribute(Constants.XlinkXn + "type", _eDefter.Xbrl.SchemaRefType),
                new XAttribute(Constants.XlinkXn + "href", _eDefter.Xbrl.SchemaRefHref)
            );
        }
        /// <summary>
        /// Writes the only context in the document. Its id is the same Context.Id that
        /// GetContextRefAttribute puts on every fact. It uses an instant period, not a start and
        /// end range.
        /// </summary>
        private XElement GetContext()
        {
            return new XElement(Constants.XbrliXn + "context",
                new XAttribute("id", _eDefter.Xbrl.Context.Id),
                new XElement(Constants.XbrliXn + "entity", new XElement(Constants.XbrliXn + "identifier",
                    new XAttribute("scheme", _eDefter.Xbrl.Context.IdentifierScheme), _eDefter.Xbrl.Context.Identifier)),
                new XElement(Constants.XbrliXn + "period", new XElement(Constants.XbrliXn + "instant", _eDefter.Xbrl.Context.PeriodInstant))
            );
        }
        /// <summary>
        /// Returns exactly two unit elements, the ledger currency first and then the one looked up
        /// as countable. LINQ to XML adds each list item as a separate child of xbrl.
        /// </summary>
        private List<XElement> GetUnits()
        {
            // The currency unit is found by the same LedgerCurrencyUnitId that amount facts use as
            // unitRef, so those references point at this unit.
            XbrlUnit currencyUnit = _eDefter.Xbrl.GetUnit(_eDefter.LedgerCurrencyUnitId);
            // Counter facts in GetEntryHeaders use the literal unitRef countable. The unit found
            // here is expected to carry that id.
            XbrlUnit countUnit = _eDefter.Xbrl.GetUnit("countable");
            var xElements = new List<XElement>();
            xElements.Add(new XElement(Constants.XbrliXn + "unit", 
                    new XAttribute("id", currencyUnit.Id), 
                    new XElement(Constants.XbrliXn + "measure", currencyUnit.Measure)
                    ));
            xElements.Add(new XElement(Constants.XbrliXn + "unit",
                    new XAttribute("id", countUnit.Id),
                    new XElement(Constants.XbrliXn + "measure", countUnit.Measure)
                ));
            return xElements;
        }
        /// <summary>
        /// Child order matters for reading: document info, then entity information, then the entry
        /// headers. The headers part may be null, and then it is left out.
        /// </summary>
        private XElement GetAccountingEntries()
        {
            return new XElement(Constants.GlCorXn + "accountingEntries", GetDocumentInfo(), GetEntityInformation(), GetEntryHeaders());
        }
        /// <summary>
        /// Every child takes its text from the model. The optional defaultCurrency comes last, and
        /// if it is null the element is simply not added.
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
        /// Most values are written even when null or empty. That gives an empty element, because
        /// LINQ to XML adds no text for null content.
        /// </summary>
        private XElement GetEntityInformation()
        {
            EntityInformation entityInfo = _eDefter.Xbrl.AccountingEntries.EntityInformation;
            // OrganizationalIdentifierInfos must have at least one entry, since index 0 is read
            // unconditionally. Entries 1 to 3 are written only when the count is large enough, and
            // anything past the fourth is not written. For example, a count of 2 gives two
            // organizationIdentifiers blocks. Accountant elements, if any, come last in
            // entityInformation.
            var entityInformation = new XElement(Constants.GlCorXn + "entityInformation",
                new XElement(Constants.GlBusXn + "entityPhoneNumber",
                    new XElement(Constants.GlBusXn + "phoneNumberDescription", GetContextRefAttribute(), entityInfo.PhoneNumberDescription),
                    new XElement(Constants.GlBusXn + "phoneNumber", GetContextRefAttribute(), entityInfo.PhoneNumber)
                ),
                new XElement(Constants.GlBusXn + "entityFaxNumberStructure",
                    new XElement(Constants.GlBusXn + "entityFaxNumber", GetContextRefAttribute(), entityInfo.FaxNumber)
                ),
                new XElement(Constants.GlBusXn + "entityEmailAddressStructure",
                    new XElement(Constants.GlBusXn + "entityEmailAddress", GetContextRefAttribute(), entityInfo.EmailAddress)
                ),
                new XElement(Constants.GlBusXn + "organizationIdentifiers",
                    new XElement(Constants.GlBusXn + "organizationIdentifier", GetContextRefAttribute(), entityInfo.OrganizationalIdentifierInfos[0].OrganizationIdentifier),
                    new XElement(Constants.GlBusXn + "organizationDescription", GetContextRefAttribute(), entityInfo.OrganizationalIdentifierInfos[0].OrganizationDescription)
                ),
                entityInfo.OrganizationalIdentifierInfos.Count > 1
                    ? new XElement(Constants.GlBusXn + "organizationIdentifiers",
                        new XElement(Constants.GlBusXn + "organizationIdentifier", GetContextRefAttribute(), entityInfo.OrganizationalIdentifierInfos[1].OrganizationIdentifier),
                        new XElement(Constants.GlBusXn + "organizationDescription", GetContextRefAttribute(), entityInfo.OrganizationalIdentifierInfos[1].OrganizationDescription)
                    )
                    : null,
                entityInfo.OrganizationalIdentifierInfos.Count > 2
                    ? new XElement(Constants.GlBusXn + "organizationIdentifiers",
                        new XElement(Constants.GlBusXn + "organizationIdentifier", GetContextRefAttribute(), entityInfo.OrganizationalIdentifierInfos[2].OrganizationIdentifier),
                        new XElement(Constants.GlBusXn + "organizationDescription", GetContextRefAttribute(), entityInfo.OrganizationalIdentifierInfos[2].OrganizationDescription)
                    )
                    : null,
                entityInfo.OrganizationalIdentifierInfos.Count > 3
                    ? new XElement(Constants.GlBusXn + "organizationIdentifiers",
                        new XElement(Constants.GlBusXn + "organizationIdentifier", GetContextRefAttribute(), entityInfo.OrganizationalIdentifierInfos[3].OrganizationIdentifier),
                        new XElement(Constants.GlBusXn + "organizationDescription", GetContextRefAttribute(), entityInfo.OrganizationalIdentifierInfos[3].OrganizationDescription)
                    )
                    : null,
                new XElement(Constants.GlBusXn + "organizationAddress",
                    new XElement(Constants.GlBusXn + "organizationBuildingNumber", GetContextRefAttribute(), entityInfo.BuildingNumber),
                    new XElement(Constants.GlBusXn + "organizationAddressStreet", GetContextRefAttribute(), entityInfo.AddressStreet),
                    new XElement(Constants.GlBusXn + "organizationAddressStreet2", GetContextRefAttribute(), entityInfo.AddressStreet2),
                    new XElement(Constants.GlBusXn + "organizationAddressCity", GetContextRefAttribute(), entityInfo.AddressCity),
                    new XElement(Constants.GlBusXn + "organizationAddressZipOrPostalCode", GetContextRefAttribute(), entityInfo.AddressZipOrPostalCode),
                    new XElement(Constants.GlBusXn + "organizationAddressCountry", GetContextRefAttribute(), entityInfo.AddressCountry)
                ),
                new XElement(Constants.GlBusXn + "entityWebSite",
                    new XElement(Constants.GlBusXn + "webSiteURL", GetContextRefAttribute(), entityInfo.WebSiteUrl)
                ),
                new XElement(Constants.GlBusXn + "businessDescription", GetContextRefAttribute(), entityInfo.BusinessDescription),
                new XElement(Constants.GlBusXn + "fiscalYearStart", GetContextRefAttribute(), entityInfo.FiscalYearStart),
                new XElement(Constants.GlBusXn + "fiscalYearEnd", GetContextRefAttribute(), entityInfo.FiscalYearEnd),
                GetAccountantInformations()
            );
            return entityInformation;
        }
        /// <summary>
        /// Returns one accountantInformation element per accountant, in list order. A null or empty
        /// list gives null, so no accountant elements appear at all.
        /// </summary>
        private List<XElement> GetAccountantInformations()
        {
            if (_eDefter.Xbrl.AccountingEntries.EntityInformation.AccountantInformations == null ||
                !_eDefter.Xbrl.AccountingEntries.EntityInformation.AccountantInformations.Any()) return null;
            var accountantInformation = new List<XElement>();
            foreach (var accInfo in _eDefter.Xbrl.AccountingEntries.EntityInformation.AccountantInformations)
            {
                // Each accountant becomes one nested block: name, address, engagement description,
                // then contact phone, fax and email. Empty values still give empty elements.
                var xElement = new XElement(Constants.GlBusXn + "accountantInformation",
                        new XElement(Constants.GlBusXn + "accountantName", GetContextRefAttribute(), accInfo.AccountantName),
                        new XElement(Constants.GlBusXn + "accountantAddress",
                            new XElement(Constants.GlBusXn + "accountantBuildingNumber", GetContextRefAttribute(), accInfo.BuildingNumber),
                            new XElement(Constants.GlBusXn + "accountantStreet", GetContextRefAttribute(), accInfo.AddressStreet),
                            new XElement(Constants.GlBusXn + "accountantAddressStreet2", GetContextRefAttribute(), accInfo.AddressStreet2),
                            new XElement(Constants.GlBusXn + "accountantCity", GetContextRefAttribute(), accInfo.AddressCity),
                            new XElement(Constants.GlBusXn + "accountantCountry", GetContextRefAttribute(), accInfo.AddressCountry),
                            new XElement(Constants.GlBusXn + "accountantZipOrPostalCode", GetContextRefAttribute(), accInfo.AddressZipOrPostalCode)
                        ),
                        new XElement(Constants.GlBusXn + "accountantEngagementTypeDescription", GetContextRefAttribute(), accInfo.EngagementTypeDescription),
                        new XElement(Constants.GlBusXn + "accountantContactInformation",
                            new XElement(Constants.GlBusXn + "accountantContactPhone",
                                new XElement(Constants.GlBusXn + "accountantContactPhoneNumberDescription", GetContextRefAttribute(), accInfo.PhoneNumberDescription),
                                new XElement(Constants.GlBusXn + "accountantContactPhoneNumber", GetContextRefAttribute(), accInfo.PhoneNumber)
                            ),
                            new XElement(Constants.GlBusXn + "accountantContactFax",
                                new XElement(Constants.GlBusXn + "accountantContactFaxNumber", GetContextRefAttribute(), accInfo.FaxNumber)
                            ),
                            new XElement(Constants.GlBusXn + "accountantContactEmail",
                                new XElement(Constants.GlBusXn + "accountantContactEmailAddress", GetContextRefAttribute(), accInfo.EmailAddress)
                            )
                        )
                    );
                accountantInformation.Add(xElement);
            }
            return accountantInformation;
        }
        /// <summary>
        /// Builds one entryHeader per header in the model, each holding its details as entryDetail
        /// children in their original order.
        /// </summary>
        private List<XElement> GetEntryHeaders()
        {
            // A LastFisNo that is null, empty or exactly 0 means there are no entries, so the
            // headers are left out entirely. GetDefaultCurrency uses the same test, so
            // defaultCurrency also disappears in that case.
            if (string.IsNullOrEmpty(_eDefter.LastFisNo) || _eDefter.LastFisNo.Equals("0", StringComparison.InvariantCultureIgnoreCase)) return null;
            var entryHeaders = new List<XElement>();

            foreach (var entryHeader in _eDefter.Xbrl.AccountingEntries.EntryHeaders)
            {
                // decimals INF marks the counter as an exact value. Its unitRef is the literal
                // countable and not a looked-up id.
                var xmlHeader = new XElement(Constants.GlCorXn + "entryHeader",
                        new XElement(Constants.GlCorXn + "enteredBy", GetContextRefAttribute(), entryHeader.EnteredBy),
                        new XElement(Constants.GlCorXn + "enteredDate", GetContextRefAttribute(), entryHeader.EnteredDate),
                        new XElement(Constants.GlCorXn + "entryNumber", GetContextRefAttribute(), entryHeader.EntryNumber),
                        new XElement(Constants.GlCorXn + "entryComment", GetContextRefAttribute(), entryHeader.EntryComment),
                        string.IsNullOrEmpty(entryHeader.BatchId) ? null : new XElement(Constants.GlBusXn + "batchID", GetContextRefAttribute(), entryHeader.BatchId),
                        string.IsNullOrEmpty(entryHeader.BatchId) ? null : new XElement(Constants.GlBusXn + "batchDescription", GetContextRefAttribute(), entryHeader.BatchDescription),
                        new XElement(Constants.GlCorXn + "entryNumberCounter", GetContextRefAttribute(), new XAttribute("decimals", "INF"), new XAttribute("unitRef", "countable"), entryHeader.EntryNumberCounter)
                    );
                // Details are appended after the header fields, so every entryDetail comes after
                // entryNumberCounter inside its header.
                foreach (var detail in entryHeader.EntryDetails)
                {
                    // The amount is written as the preformatted AmountAsString with the ledger
                    // currency unitRef. The currency block is added only when AmountCurrency is
                    // set, and the comment only when DetailComment is set.
                    xmlHeader.Add(new XElement(Constants.GlCorXn + "entryDetail",
                        new XElement(Constants.GlCorXn + "lineNumber", GetContextRefAttribute(), detail.LineNumber),
                        new XElement(Constants.GlCorXn + "lineNumberCounter", GetContextRefAttribute(), new XAttribute("decimals", "INF"), new XAttribute("unitRef", "countable"), detail.LineNumberCounter),
                        new XElement(Constants.GlCorXn + "account",
                            new XElement(Constants.GlCorXn + "accountMainID", GetContextRefAttribute(), detail.AccountMainId),
                            new XElement(Constants.GlCorXn + "accountMainDescription", GetContextRefAttribute(), detail.AccountMainDescription),
                            HasSubAccount(detail)
                            ? new XElement(Constants.GlCorXn+ "accountSub",
                                new XElement(Constants.GlCorXn + "accountSubDescription", GetContextRefAttribute(), detail.AccountSubDescription),
                                new XElement(Constants.GlCorXn + "accountSubID", GetContextRefAttribute(), detail.AccountSubId)
                              ) 
                              : null
                        ),
                        new XElement(Constants.GlCorXn + "amount", GetContextRefAttribute(), new XAttribute("decimals", "INF"), new XAttribute("unitRef", _eDefter.LedgerCurrencyUnitId), detail.AmountAsString),
                        string.IsNullOrEmpty(detail.AmountCurrency) ? null : GetCurrencyDetails(detail),
                        string.IsNullOrEmpty(detail.DetailComment) ? null : new XElement(Constants.GlCorXn + "detailComment", GetContextRefAttribute(), detail.DetailComment)
                    )
                    );
                }
                entryHeaders.Add(xmlHeader);
            }
            return entryHeaders;
        }
        /// <summary>
        /// Writes the seven multi-currency fields in a fixed order. It is called only for details
        /// whose AmountCurrency is non-empty, and the remaining fields are written even if they are
        /// empty.
        /// </summary>
        private List<XElement> GetCurrencyDetails(EntryDetail detail)
        {
            var xElements = new List<XElement>();
            xElements.Add(new XElement(Constants.GlMucXn + "amountCurrency", GetContextRefAttribute(), detail.AmountCurrency));
            xElements.Add(new XElement(Constants.GlMucXn + "amountOriginalExchangeRateDate", GetContextRefAttribute(), detail.AmountOriginalExchangeRateDate));
            // The original amount and exchange rate carry the ledger currency unitRef and decimals
            // INF, the same as the main amount.
            xElements.Add(new XElement(Constants.GlMucXn + "amountOriginalAmount", GetContextRefAttribute(), new XAttribute("unitRef", _eDefter.LedgerCurrencyUnitId), new XAttribute("decimals", "INF"), detail.AmountOriginalAmount));
            xElements.Add(new XElement(Constants.GlMucXn + "amountOriginalCurrency", GetContextRefAttribute(), detail.AmountOriginalCurrency));
            xElements.Add(new XElement(Constants.GlMucXn + "amountOriginalExchangeRate", GetContextRefAttribute(), new XAttribute("unitRef", _eDefter.LedgerCurrencyUnitId), new XAttribute("decimals", "INF"), detail.AmountOriginalExchangeRate));
            xElements.Add(new XElement(Constants.GlMucXn + "amountOriginalExchangeRateSource", GetContextRefAttribute(), detail.AmountOriginalExchangeRateSource));
            xElements.Add(new XElement(Constants.GlMucXn + "amountOriginalExchangeRateComment", GetContextRefAttribute(), detail.AmountOriginalExchangeRateComment));
            return xElements;
        }
        /// <summary>
        /// Returns null, and so writes no defaultCurrency, when there are no entries under the same
        /// LastFisNo test as GetEntryHeaders.
        /// </summary>
        private XElement GetDefaultCurrency()
        {
            if (string.IsNullOrEmpty(_eDefter.LastFisNo) || _eDefter.LastFisNo.Equals("0", StringComparison.InvariantCultureIgnoreCase)) return null;
            // defaultCurrency is written only if at least one detail in any header has a non-empty
            // AmountCurrency. Its value is LedgerCurrencyMeasure, not the unit id. For example, if
            // every detail has an empty AmountCurrency, the element is left out.
            return _eDefter.Xbrl.AccountingEntries.EntryHeaders.Any(t=>t.EntryDetails.Any(d=>!string.IsNullOrEmpty(d.AmountCurrency))) == false ? null : new XElement(Constants.GlMucXn + "defaultCurrency",  GetContextRefAttribute(), _eDefter.LedgerCurrencyMeasure);
        }
        /// <summary>
        /// Uses IsNullOrWhiteSpace, so a sub-account id of only spaces counts as absent and no
        /// accountSub is written. The other optional checks in this class use IsNullOrEmpty.
        /// </summary>
        private static bool HasSubAccount(EntryDetail entryDetail)
        {
            return !string.IsNullOrWhiteSpace(entryDetail.AccountSubId);
        }
    }
}
