/*
 * Turns the ledger data held by one defter object into an XDocument: a defter root element
 * wrapping an XBRL GL instance with a schema reference, one context, two units and the accounting
 * entries. CreateYevmiyeXml is the only public entry point. It builds the tree in a fixed order by
 * calling private builder methods, and each builder reads straight from the stored defter. LINQ to
 * XML ignores null content and flattens lists into child elements, so builders return null to
 * leave a section out and lists to add repeated siblings. Every fact element gets a contextRef
 * pointing at the single context, and amounts and counters get a unitRef naming one of the two
 * units that GetUnits emits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using EDefterLib.DataModel;
using EDefterLib.utils;

namespace EDefterLib.Service
{
    /// <summary>
    /// Builds the journal ledger XML from one DorlevelDefter instance and reads its data each time
    /// a document is created.
    /// </summary>
    [ComVisible(false)]
    public class YevmiyeXmlService
    {
        /// <summary>
        /// Nothing is copied when the service is constructed, so each CreateYevmiyeXml call
        /// reflects the defter's state at that moment, and changes made between calls show up in
        /// the next document.
        /// </summary>
        private readonly DorlevelDefter _eDefter;

        /// <summary>
        /// The argument is stored without a null check; a null defter only fails later, when
        /// CreateYevmiyeXml first dereferences _eDefter.Xbrl.
        /// </summary>
        public YevmiyeXmlService(DorlevelDefter defter)
        {
            _eDefter = defter;
        }

        /// <summary>
        /// Builds a new document on every call and never caches it. The order of the constructor
        /// arguments below is the order of elements in the output. Within xbrl, the children come
        /// out as schemaRef, context, the two units, then accountingEntries, so reordering the
        /// calls reorders the document.
        /// </summary>
        public XDocument CreateYevmiyeXml()
        {
            // Passing null for standalone makes the declaration carry only version and encoding,
            // with no standalone attribute.
            XDocument newDoc = new XDocument(new XDeclaration("1.0", "UTF-8", null));
            // The stylesheet instruction is added before the root element, so it appears between
            // the declaration and defter in the saved output.
            newDoc.Add(new XProcessingInstruction("xml-stylesheet", "type=\"text/xsl\" href=\"yevmiye.xslt\""));

            // Namespace prefixes are declared as xmlns attributes on the two elements that need
            // them. Without these declarations, LINQ to XML would generate its own prefixes for
            // the namespaced names used further down.
            newDoc.Add(
                new XElement(Constants.EDefterXn + "defter",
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
                        new XAttribute(Constants.XsiXn + "schemaLocation", "http://www.xbrl.org/int/gl/plt/2006-10-25 ../xsd/2006-10-25/plt/case-c-b/gl-plt-2006-10-25.xsd"),
                        GetSchemaRef(),
                        GetContext(),
                        GetUnits(), GetAccountingEntries()
                    )));
            return newDoc;

        }

        /// <summary>
        /// Returns a new attribute on every call, and each fact element takes its own. The value is
        /// the same Context.Id that GetContext writes as the context's id attribute, and that match
        /// is what ties every fact to the one context.
        /// </summary>
        private XAttribute GetContextRefAttribute()
        {
            return new XAttribute("contextRef", _eDefter.Xbrl.Context.Id);
        }

        /// <summary>
        /// Both xlink attributes are copied as they are from the defter's Xbrl data; nothing here
        /// checks or defaults them.
        /// </summary>
        private XElement GetSchemaRef()
        {
            return new XElement(Constants.LinkXn + "schemaRef",
                new XAttribute(Constants.XlinkXn + "type", _eDefter.Xbrl.SchemaRefType),
                new XAttribute(Constants.XlinkXn + "href", _eDefter.Xbrl.SchemaRefHref));

        }

        /// <summary>
        /// Emits exactly one context with an entity identifier and an instant period. Its id must
        /// stay equal to the value GetContextRefAttribute uses, or the contextRef values in the
        /// document will point at nothing.
        /// </summary>
        private XElement GetContext()
        {

            return new XElement(Constants.XbrliXn + "context",
                new XAttribute("id", _eDefter.Xbrl.Context.Id),
                new XElement(Constants.XbrliXn + "entity",
                    new XElement(Constants.XbrliXn + "identifier",
                                    new XAttribute("scheme", _eDefter.Xbrl.Context.IdentifierScheme),
                                    _eDefter.Xbrl.Context.Identifier)),
                new XElement(Constants.XbrliXn + "period",
                    new XElement(Constants.XbrliXn + "instant", _eDefter.Xbrl.Context.PeriodInstant)));
        }

        /// <summary>
        /// Always returns two units. The first is looked up by the ledger currency unit id, and the
        /// second is looked up by the literal id countable.
        /// </summary>
        private List<XElement> GetUnits()
        {
            // These ids must match the unitRef values written later: LedgerCurrencyUnitId on
            // amounts and totals, and countable on entryNumberCounter and lineNumberCounter.
            var unit = _eDefter.Xbrl.GetUnit(_eDefter.LedgerCurrencyUnitId);
            var unit2 = _eDefter.Xbrl.GetUnit("countable");
            var xElements = new List<XElement>();
            // The measure text comes from the unit returned by GetUnit, and the id attribute is
            // taken from that unit rather than from the key used for the lookup.
            xElements.Add(new XElement(Constants.XbrliXn + "unit",
                   new XAttribute("id", unit.Id),
                   new XElement(Constants.XbrliXn + "measure", unit.Measure)));
            xElements.Add(new XElement(Constants.XbrliXn + "unit",
                new XAttribute("id", unit2.Id),
                new XElement(Constants.XbrliXn + "measure", unit2.Measure)));
            return xElements;
        }

        /// <summary>
        /// The three sections go in a fixed order: document info, then entity information, then the
        /// entry headers. When GetEntryHeaders returns null, accountingEntries has no entryHeader
        /// children.
        /// </summary>
        private XElement GetAccountingEntries()
        {

            return new XElement(Constants.GlCorXn + "accountingEntries",
                  GetDocumentInfo(),
                  GetEntityInformation(),
                  GetEntryHeaders());

        }

        /// <summary>
        /// Writes the header facts in a fixed order, each carrying the context reference. A null
        /// property still produces an empty element, because only the element's content is null.
        /// </summary>
        private XElement GetDocumentInfo()
        {
            var documentInfo = _eDefter.Xbrl.AccountingEntries.DocumentInfo;
            // defaultCurrency comes last, and GetDefaultCurrency returns null in most cases, which
            // drops the element entirely.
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
                GetDefaultCurrency());


        }

        /// <summary>
        /// Builds entityInformation from fixed contact, identifier, address and fiscal-year
        /// elements, then appends any accountant information. Each property becomes an element even
        /// when its value is null or empty.
        /// </summary>
        private XElement GetEntityInformation()
        {
            var entityInformation = _eDefter.Xbrl.AccountingEntries.EntityInformation;
            // The first organizationIdentifiers block reads index 0 without checking, so
            // OrganizationalIdentifierInfos must hold at least one item. Up to three more blocks
            // are added only when the count is high enough. With a count of 2, for example, blocks
            // come from indexes 0 and 1, and the index 2 and 3 slots are null and skipped. Entries
            // from index 4 onward are never written.
            var xCompanyInfo = new XElement(Constants.GlCorXn + "entityInformation",
                new XElement(Constants.GlBusXn + "entityPhoneNumber",
                    new XElement(Constants.GlBusXn + "phoneNumberDescription", GetContextRefAttribute(), entityInformation.PhoneNumberDescription),
                    new XElement(Constants.GlBusXn + "phoneNumber", GetContextRefAttribute(),
                        entityInformation.PhoneNumber)
                ),
                new XElement(Constants.GlBusXn + "entityFaxNumberStructure",
                    new XElement(Constants.GlBusXn + "entityFaxNumber", GetContextRefAttribute(),
                        entityInformation.FaxNumber)
                ),
                new XElement(Constants.GlBusXn + "entityEmailAddressStructure",
                    new XElement(Constants.GlBusXn + "entityEmailAddress", GetContextRefAttribute(),
                        entityInformation.EmailAddress)),
                new XElement(Constants.GlBusXn + "organizationIdentifiers",
                    new XElement(Constants.GlBusXn + "organizationIdentifier", GetContextRefAttribute(),
                        entityInformation.OrganizationalIdentifierInfos[0].OrganizationIdentifier),
                    new XElement(Constants.GlBusXn + "organizationDescription", GetContextRefAttribute(),
                        entityInformation.OrganizationalIdentifierInfos[0].OrganizationDescription)
                ),
                entityInformation.OrganizationalIdentifierInfos.Count <= 1 ? null :
                    new XElement(Constants.GlBusXn + "organizationIdentifiers",
                        new XElement(Constants.GlBusXn + "organizationIdentifier", GetContextRefAttribute(),
                            entityInformation.OrganizationalIdentifierInfos[1].OrganizationIdentifier),
                        new XElement(Constants.GlBusXn + "organizationDescription", GetContextRefAttribute(),
                            entityInformation.OrganizationalIdentifierInfos[1].OrganizationDescription)
                    )
                ,
                entityInformation.OrganizationalIdentifierInfos.Count <= 2 ? null :
                    new XElement(Constants.GlBusXn + "organizationIdentifiers",
                        new XElement(Constants.GlBusXn + "organizationIdentifier", GetContextRefAttribute(),
                            entityInformation.OrganizationalIdentifierInfos[2].OrganizationIdentifier),
                        new XElement(Constants.GlBusXn + "organizationDescription", GetContextRefAttribute(),
                            entityInformation.OrganizationalIdentifierInfos[2].OrganizationDescription)
                    ),
                entityInformation.OrganizationalIdentifierInfos.Count <= 3 ? null :
                    new XElement(Constants.GlBusXn + "organizationIdentifiers",
                        new XElement(Constants.GlBusXn + "organizationIdentifier", GetContextRefAttribute(),
                            entityInformation.OrganizationalIdentifierInfos[3].OrganizationIdentifier),
                        new XElement(Constants.GlBusXn + "organizationDescription", GetContextRefAttribute(),
                            entityInformation.OrganizationalIdentifierInfos[3].OrganizationDescription)
                    ),
                new XElement(Constants.GlBusXn + "organizationAddress",
                    new XElement(Constants.GlBusXn + "organizationBuildingNumber", GetContextRefAttribute(), entityInformation.BuildingNumber),
                    new XElement(Constants.GlBusXn + "organizationAddressStreet", GetContextRefAttribute(), entityInformation.AddressStreet),
                    new XElement(Constants.GlBusXn + "organizationAddressStreet2", GetContextRefAttribute(), entityInformation.AddressStreet2),
                    new XElement(Constants.GlBusXn + "organizationAddressCity", GetContextRefAttribute(), entityInformation.AddressCity),
                    new XElement(Constants.GlBusXn + "organizationAddressZipOrPostalCode", GetContextRefAttribute(), entityInformation.AddressZipOrPostalCode),
                    new XElement(Constants.GlBusXn + "organizationAddressCountry", GetContextRefAttribute(), entityInformation.AddressCountry)),
                new XElement(Constants.GlBusXn + "entityWebSite",
                    new XElement(Constants.GlBusXn + "webSiteURL", GetContextRefAttribute(),
                        entityInformation.WebSiteUrl)),
                new XElement(Constants.GlBusXn + "businessDescription", GetContextRefAttribute(), entityInformation.BusinessDescription),
                new XElement(Constants.GlBusXn + "fiscalYearStart", GetContextRefAttribute(), entityInformation.FiscalYearStart),
                new XElement(Constants.GlBusXn + "fiscalYearEnd", GetContextRefAttribute(), entityInformation.FiscalYearEnd),
                GetAccountantInformations());

            return xCompanyInfo;
        }

        /// <summary>
        /// Returns one accountantInformation element per accountant, in enumeration order. These
        /// become the last children of entityInformation, after fiscalYearEnd.
        /// </summary>
        private List<XElement> GetAccountantInformations()
        {
            // A null or empty accountant collection returns null, which adds nothing to
            // entityInformation rather than an empty wrapper.
            if (_eDefter.Xbrl.AccountingEntries.EntityInformation.AccountantInformations == null ||
                _eDefter.Xbrl.AccountingEntries.EntityInformation.AccountantInformations.Any() == false) return null;
            var xElements = new List<XElement>();
            // Inside each block the address, engagement and contact elements follow a fixed
            // nesting. Empty values still produce empty elements.
            foreach (var accountantInformation in _eDefter.Xbrl.AccountingEntries.EntityInformation.AccountantInformations)
            {
                var xAccountantInformation = new XElement(Constants.GlBusXn + "accountantInformation",
                    new XElement(Constants.GlBusXn + "accountantName", GetContextRefAttribute(), accountantInformation.AccountantName),
                    new XElement(Constants.GlBusXn + "accountantAddress",
                        new XElement(Constants.GlBusXn + "accountantBuildingNumber", GetContextRefAttribute(), accountantInformation.BuildingNumber),
                        new XElement(Constants.GlBusXn + "accountantStreet", GetContextRefAttribute(), accountantInformation.AddressStreet),
                        new XElement(Constants.GlBusXn + "accountantAddressStreet2", GetContextRefAttribute(), accountantInformation.AddressStreet2),
                        new XElement(Constants.GlBusXn + "accountantCity", GetContextRefAttribute(), accountantInformation.AddressCity),
                        new XElement(Constants.GlBusXn + "accountantCountry", GetContextRefAttribute(), accountantInformation.AddressCountry),
                        new XElement(Constants.GlBusXn + "accountantZipOrPostalCode", GetContextRefAttribute(), accountantInformation.AddressZipOrPostalCode)
                     ),
                     new XElement(Constants.GlBusXn + "accountantEngagementTypeDescription", GetContextRefAttribute(), accountantInformation.EngagementTypeDescription),
                     new XElement(Constants.GlBusXn + "accountantContactInformation",
                         new XElement(Constants.GlBusXn + "accountantContactPhone",
                             new XElement(Constants.GlBusXn + "accountantContactPhoneNumberDescription", GetContextRefAttribute(), accountantInformation.PhoneNumberDescription),
                             new XElement(Constants.GlBusXn + "accountantContactPhoneNumber", GetContextRefAttribute(), accountantInformation.PhoneNumber)
                         ),
                         new XElement(Constants.GlBusXn + "accountantContactFax",
                             new XElement(Constants.GlBusXn + "accountantContactFaxNumber", GetContextRefAttribute(), accountantInformation.FaxNumber)
                         ),
                         new XElement(Constants.GlBusXn + "accountantContactEmail",
                             new XElement(Constants.GlBusXn + "accountantContactEmailAddress", GetContextRefAttribute(), accountantInformation.EmailAddress)
                         )
                     )
                  );
                xElements.Add(xAccountantInformation);
            }
            return xElements;
        }

        /// <summary>
        /// Returns one entryHeader per header in the defter. Each header's detail lines are
        /// appended after its summary elements, so entryDetail elements follow entryNumberCounter.
        /// </summary>
        private List<XElement> GetEntryHeaders()
        {

            // A LastFisNo that is null, empty or exactly "0" means no entries, and the whole
            // header list is left out. GetDefaultCurrency uses the same test, so an empty ledger
            // also gets no defaultCurrency.
            if (string.IsNullOrEmpty(_eDefter.LastFisNo) || _eDefter.LastFisNo.Equals("0", StringComparison.InvariantCultureIgnoreCase)) return null;
            var xElements = new List<XElement>();
            // Headers are emitted in the order the EntryHeaders collection enumerates them, and
            // nothing here sorts or filters them.
            foreach (var entryHeader in _eDefter.Xbrl.AccountingEntries.EntryHeaders)
            {
                // batchID and batchDescription are both tied to BatchId, so a header with a
                // description but no BatchId loses both. The totals carry the ledger currency
                // unitRef, the counter uses countable, and decimals INF marks the values as exact.
                var xDetail = new XElement(Constants.GlCorXn + "entryHeader",
                    new XElement(Constants.GlCorXn + "enteredBy", GetContextRefAttribute(), entryHeader.EnteredBy),
                    new XElement(Constants.GlCorXn + "enteredDate", GetContextRefAttribute(), entryHeader.EnteredDate),
                    new XElement(Constants.GlCorXn + "entryNumber", GetContextRefAttribute(), entryHeader.EntryNumber),
                    new XElement(Constants.GlCorXn + "entryComment", GetContextRefAttribute(), entryHeader.EntryComment),
                    string.IsNullOrEmpty(entryHeader.BatchId) ? null : new XElement(Constants.GlBusXn + "batchID", GetContextRefAttribute(), entryHeader.BatchId),
                    string.IsNullOrEmpty(entryHeader.BatchId) ? null : new XElement(Constants.GlBusXn + "batchDescription", GetContextRefAttribute(), entryHeader.BatchDescription),
                    new XElement(Constants.GlBusXn + "totalDebit", GetContextRefAttribute(), new XAttribute("decimals", "INF"), new XAttribute("unitRef", _eDefter.LedgerCurrencyUnitId), entryHeader.TotalDebit),
                    new XElement(Constants.GlBusXn + "totalCredit", GetContextRefAttribute(), new XAttribute("decimals", "INF"), new XAttribute("unitRef", _eDefter.LedgerCurrencyUnitId), entryHeader.TotalCredit),
                    new XElement(Constants.GlCorXn + "entryNumberCounter", GetContextRefAttribute(), new XAttribute("decimals", "INF"), new XAttribute("unitRef", "countable"), entryHeader.EntryNumberCounter));
                // Details keep their collection order and become children of this header's
                // element, after the header facts.
                foreach (var detail in entryHeader.EntryDetails)
                {
                    // Line number, counter, account, amount, debit/credit code and posting date
                    // are always written, as empty elements if null. Each optional element below
                    // is added only when its string is non-empty. A non-empty AmountCurrency
                    // inserts the seven currency elements right after amount, and before
                    // debitCreditCode.
                    xDetail.Add(new XElement(Constants.GlCorXn + "entryDetail",
                             new XElement(Constants.GlCorXn + "lineNumber", GetContextRefAttribute(), detail.LineNumber),
                             new XElement(Constants.GlCorXn + "lineNumberCounter", GetContextRefAttribute(), new XAttribute("decimals", "INF"), new XAttribute("unitRef", "countable"), detail.LineNumberCounter),
                             new XElement(Constants.GlCorXn + "account",
                                 new XElement(Constants.GlCorXn + "accountMainID", GetContextRefAttribute(), detail.AccountMainId),
                                 new XElement(Constants.GlCorXn + "accountMainDescription", GetContextRefAttribute(), detail.AccountMainDescription),
                                 new XElement(Constants.GlCorXn + "accountSub",
                                     new XElement(Constants.GlCorXn + "accountSubDescription", GetContextRefAttribute(), detail.AccountSubDescription),
                                     new XElement(Constants.GlCorXn + "accountSubID", GetContextRefAttribute(), detail.AccountSubId)
                                 )
                             ),
                             new XElement(Constants.GlCorXn + "amount", GetContextRefAttribute(), new XAttribute("decimals", "INF"), new XAttribute("unitRef", _eDefter.LedgerCurrencyUnitId), detail.AmountAsString),
                             string.IsNullOrEmpty(detail.AmountCurrency) ? null : GetCurrencyDetails(detail),
                             new XElement(Constants.GlCorXn + "debitCreditCode", GetContextRefAttribute(), detail.DebitCreditCode),
                             new XElement(Constants.GlCorXn + "postingDate", GetContextRefAttribute(), detail.PostingDateAsString),
                             string.IsNullOrEmpty(detail.DocumentTypeAsString) ? null : new XElement(Constants.GlCorXn + "documentType", GetContextRefAttribute(), detail.DocumentTypeAsString),
                             string.IsNullOrEmpty(detail.DocumentTypeDescription) ? null : new XElement(Constants.GlCorXn + "documentTypeDescription", GetContextRefAttribute(), detail.DocumentTypeDescription),
                             string.IsNullOrEmpty(detail.DocumentNumber) ? null : new XElement(Constants.GlCorXn + "documentNumber", GetContextRefAttribute(), detail.DocumentNumber),
                             string.IsNullOrEmpty(detail.DocumentReference) ? null : new XElement(Constants.GlCorXn + "documentReference", GetContextRefAttribute(), detail.DocumentReference),
                              string.IsNullOrEmpty(detail.DocumentDate) ? null : new XElement(Constants.GlCorXn + "documentDate", GetContextRefAttribute(), detail.DocumentDate),
                             string.IsNullOrEmpty(detail.PaymentMethod) ? null : new XElement(Constants.GlBusXn + "paymentMethod", GetContextRefAttribute(), detail.PaymentMethod),
                             string.IsNullOrEmpty(detail.DetailComment) ? null : new XElement(Constants.GlCorXn + "detailComment", GetContextRefAttribute(), detail.DetailComment)
                             ));
                }
                xElements.Add(xDetail);
            }
            return xElements;
        }

        /// <summary>
        /// Returns the seven gl-muc elements in a fixed order, and the caller places them inside
        /// entryDetail. amountOriginalAmount and amountOriginalExchangeRate carry the ledger
        /// currency unitRef with decimals INF. The other five are plain values with only the
        /// context reference.
        /// </summary>
        private List<XElement> GetCurrencyDetails(EntryDetail detail)
        {


            return new List<XElement>()
            {
                new XElement(Constants.GlMucXn + "amountCurrency", GetContextRefAttribute(), detail.AmountCurrency),
                new XElement(Constants.GlMucXn + "amountOriginalExchangeRateDate",GetContextRefAttribute(),detail.AmountOriginalExchangeRateDate),
                new XElement(Constants.GlMucXn + "amountOriginalAmount",GetContextRefAttribute(),new XAttribute("unitRef",_eDefter.LedgerCurrencyUnitId),new XAttribute("decimals","INF"),detail.AmountOriginalAmount),
                new XElement(Constants.GlMucXn + "amountOriginalCurrency",GetContextRefAttribute(),detail.AmountOriginalCurrency),
                new XElement(Constants.GlMucXn + "amountOriginalExchangeRate",GetContextRefAttribute(),new XAttribute("unitRef",_eDefter.LedgerCurrencyUnitId),new XAttribute("decimals","INF"),detail.AmountOriginalExchangeRate),
                new XElement(Constants.GlMucXn + "amountOriginalExchangeRateSource",GetContextRefAttribute(),detail.AmountOriginalExchangeRateSource),
                new XElement(Constants.GlMucXn + "amountOriginalExchangeRateComment",GetContextRefAttribute(),detail.AmountOriginalExchangeRateComment)
            };
        }

        /// <summary>
        /// Called from GetDocumentInfo. Returns a defaultCurrency element only when the ledger has
        /// entries and at least one detail carries a foreign currency; otherwise it returns null,
        /// so the element is absent.
        /// </summary>
        private XElement GetDefaultCurrency()
        {
            // This is the same empty-ledger test as in GetEntryHeaders, which keeps
            // defaultCurrency from appearing when no entryHeader elements are written.
            if (string.IsNullOrEmpty(_eDefter.LastFisNo) || _eDefter.LastFisNo.Equals("0", StringComparison.InvariantCultureIgnoreCase)) return null;
            // Scans every detail of every header. For example, if one detail in the tenth header
            // has AmountCurrency set, the element is emitted; if no detail has one, null is
            // returned. The value is LedgerCurrencyMeasure, not any detail's own currency.
            if (!_eDefter.Xbrl.AccountingEntries.EntryHeaders.Any(t => t.EntryDetails.Any(d => !string.IsNullOrEmpty(d.AmountCurrency)))) return null;
            return new XElement(Constants.GlMucXn + "defaultCurrency", GetContextRefAttribute(), _eDefter.LedgerCurrencyMeasure);

        }
    }
}
