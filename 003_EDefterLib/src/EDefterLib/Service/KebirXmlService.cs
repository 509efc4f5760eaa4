/*
 * Builds the XBRL GL ledger document for one DorlevelDefter model as an XDocument. CreateKebirXml
 * is the only public entry point. It nests the outputs of private builders: schema reference,
 * context, units, then accountingEntries with document info, entity information and entry headers.
 * Every builder reads the one stored model at call time, and each fact gets a contextRef to the
 * single context and, where numeric, a unitRef to one of the two units. LastFisNo decides whether
 * entry headers and the default currency are written. Builders that return null or lists rely on
 * LINQ to XML skipping null content and adding each element of a sequence.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using EDefterLib.DataModel;
using EDefterLib.utils;

namespace EDefterLib.Service
{
    /// <summary>
    /// Hidden from COM clients, so COM callers cannot create or see this class even when its
    /// assembly is exposed to COM.
    /// </summary>
    [ComVisible(false)]
    public class KebirXmlService
    {
        /// <summary>
        /// The model every builder reads from. Nothing is copied or cached, so each CreateKebirXml
        /// call reflects the model's state at that moment.
        /// </summary>
        private readonly DorlevelDefter _eDefter;

        /// <summary>
        /// Stores the model as given. No XML is built until CreateKebirXml is called.
        /// </summary>
        public KebirXmlService(DorlevelDefter defter)
        {
            _eDefter = defter;
        }

        /// <summary>
        /// Assembles the whole document in one expression. Each Get* builder runs while its
        /// argument list is evaluated, so a missing part of the model surfaces as an exception from
        /// here rather than as a partial document.
        /// </summary>
        public XDocument CreateKebirXml()
        {
            // The UTF-8 declaration is written only when the document is saved through Save or an
            // XmlWriter. XDocument.ToString leaves it out.
            var xDocument = new XDocument(new XDeclaration("1.0", "UTF-8", null));

            // Links the output to the kebir.xslt stylesheet, so a viewer that honours
            // xml-stylesheet can render the ledger.
            xDocument.Add(new XProcessingInstruction("xml-stylesheet", "type=\"text/xsl\" href=\"kebir.xslt\""));

            // The xmlns attributes fix the prefixes used on serialization. Without them, LINQ to
            // XML would invent generated prefixes for these namespaces. The xbrl children follow
            // the XBRL instance order: schemaRef first, then context and units, then the
            // accounting facts that refer to them.
            xDocument.Add(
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
                        new XAttribute(Constants.XsiXn + "schemaLocation",
                            "http://www.xbrl.org/int/gl/plt/2006-10-25 ../xsd/2006-10-25/plt/case-c-b/gl-plt-2006-10-25.xsd"),
                        GetSchemaRef(),
                        GetContext(),
                        GetUnits(),
                        GetAccountingEntries()
                    )
                )
            );

            return xDocument;
        }

        /// <summary>
        /// Returns a fresh contextRef attribute that points at the id written by GetContext. Every
        /// fact element in the document calls this, so that id is the only context any fact can
        /// refer to.
        /// </summary>
        private XAttribute GetContextRefAttribute()
        {
            return new XAttribute("contextRef", _eDefter.Xbrl.Context.Id);
        }

        /// <summary>
        /// Writes the link:schemaRef that XBRL processors use to find the taxonomy. Both its type
        /// and href come straight from the model.
        /// </summary>
        private XElement GetSchemaRef()
        {
            return new XElement(Constants.LinkXn + "schemaRef",
                new XAttribute(Constants.XlinkXn + "type", _eDefter.Xbrl.SchemaRefType),
                new XAttribute(Constants.XlinkXn + "href", _eDefter.Xbrl.SchemaRefHref)
            );
        }

        /// <summary>
        /// Builds the single context: an entity identifier with its scheme, plus an instant period.
        /// The id attribute here must match the value that GetContextRefAttribute emits, and both
        /// read the same Context.Id.
        /// </summary>
        private XElement GetContext()
        {
            return new XElement(Constants.XbrliXn + "context",
                new XAttribute("id", _eDefter.Xbrl.Context.Id),
                new XElement(Constants.XbrliXn + "entity",
                    new XElement(Constants.XbrliXn + "identifier",
                        new XAttribute("scheme", _eDefter.Xbrl.Context.IdentifierScheme),
                        _eDefter.Xbrl.Context.Identifier
                    )
                ),
                new XElement(Constants.XbrliXn + "period",
                    new XElement(Constants.XbrliXn + "instant", _eDefter.Xbrl.Context.PeriodInstant)
                )
            );
        }

        /// <summary>
        /// Emits exactly two unit elements, in order: the ledger currency unit, then the countable
        /// unit. Amount facts reference the first through LedgerCurrencyUnitId, and
        /// lineNumberCounter references the second through the literal "countable".
        /// </summary>
        private List<XElement> GetUnits()
        {
            // Looked up by the same id that the amount facts later use as unitRef, so the unit
            // written here is the one those facts point to.
            var ledgerUnit = _eDefter.Xbrl.GetUnit(_eDefter.LedgerCurrencyUnitId);
            // Matches the hard-coded unitRef "countable" on each lineNumberCounter in
            // GetEntryHeaders.
            var countableUnit = _eDefter.Xbrl.GetUnit("countable");
            var xElements = new List<XElement>();

            // Each unit's id and measure come from the looked-up unit object, not from the key
            // used to find it.
            xElements.Add(new XElement(Constants.XbrliXn + "unit",
                new XAttribute("id", ledgerUnit.Id),
                new XElement(Constants.XbrliXn + "measure", ledgerUnit.Measure)
            ));

            xElements.Add(new XElement(Constants.XbrliXn + "unit",
                new XAttribute("id", countableUnit.Id),
                new XElement(Constants.XbrliXn + "measure", countableUnit.Measure)
            ));

            return xElements;
        }

        /// <summary>
        /// Sets the order inside accountingEntries: documentInfo, then entityInformation, then zero
        /// or more entryHeader elements. When GetEntryHeaders returns null, the element holds only
        /// the first two.
        /// </summary>
        private XElement GetAccountingEntries()
        {
            return new XElement(Constants.GlCorXn + "accountingEntries",
                GetDocumentInfo(),
                GetEntityInformation(),
                GetEntryHeaders()
            );
        }

        /// <summary>
        /// Writes each document-level field as a fact carrying contextRef. A field whose value is
        /// null still yields an empty element, because none of these is optional here. The trailing
        /// defaultCurrency is the only child that can be absent.
        /// </summary>
        private XElement GetDocumentInfo()
        {
            var documentInfo = _eDefter.Xbrl.AccountingEntries.DocumentInfo;
            return new XElement(Constants.GlCorXn + "documentInfo",
                new XElement(Constants.GlCorXn + "entriesType",
                    GetContextRefAttribute(),
                    documentInfo.EntryType
                ),
                new XElement(Constants.GlCorXn + "uniqueID",
                    GetContextRefAttribute(),
                    documentInfo.UniqueId
                ),
                new XElement(Constants.GlCorXn + "language",
                    GetContextRefAttribute(),
                    documentInfo.Language
                ),
                new XElement(Constants.GlCorXn + "creationDate",
                    GetContextRefAttribute(),
                    documentInfo.CreationDate),
                new XElement(Constants.GlBusXn + "creator",
                    GetContextRefAttribute(),
                    documentInfo.Creator
                ),
                new XElement(Constants.GlCorXn + "entriesComment",
                    GetContextRefAttribute(),
                    documentInfo.EntriesComment
                ),
                new XElement(Constants.GlCorXn + "periodCoveredStart",
                    GetContextRefAttribute(),
                    documentInfo.PeriodCoverStart
                ),
                new XElement(Constants.GlCorXn + "periodCoveredEnd",
                    GetContextRefAttribute(),
                    documentInfo.PeriodCoverEnd
                ),
                new XElement(Constants.GlBusXn + "sourceApplication",
                    GetContextRefAttribute(),
                    documentInfo.SourceApplication
                ),
                GetDefaultCurrency()
            );
        }

        /// <summary>
        /// Builds the company profile. Phone, fax, email, address, web site, business description
        /// and fiscal year are always written. Organization identifiers and accountant blocks vary
        /// with the model's lists.
        /// </summary>
        private XElement GetEntityInformation()
        {
            var entityInformation = _eDefter.Xbrl.AccountingEntries.EntityInformation;
            // The first organizationIdentifiers block always reads index 0, so the list must hold
            // at least one entry. Blocks two to four are added only when Count exceeds 1, 2 and 3;
            // otherwise the null branch adds nothing. For example, with three identifiers the
            // output has three organizationIdentifiers blocks. Entries after the fourth are not
            // written.
            return new XElement(Constants.GlCorXn + "entityInformation",
                new XElement(Constants.GlBusXn + "entityPhoneNumber",
                    new XElement(Constants.GlBusXn + "phoneNumberDescription",
                        GetContextRefAttribute(),
                        entityInformation.PhoneNumberDescription
                    ),
                    new XElement(Constants.GlBusXn + "phoneNumber",
                        GetContextRefAttribute(),
                        entityInformation.PhoneNumber
                    )
                ),
                new XElement(Constants.GlBusXn + "entityFaxNumberStructure",
                    new XElement(Constants.GlBusXn + "entityFaxNumber",
                        GetContextRefAttribute(),
                        entityInformation.FaxNumber
                    )
                ),
                new XElement(Constants.GlBusXn + "entityEmailAddressStructure",
                    new XElement(Constants.GlBusXn + "entityEmailAddress",
                        GetContextRefAttribute(),
                        entityInformation.EmailAddress
                    )
                ),
                new XElement(Constants.GlBusXn + "organizationIdentifiers",
                    new XElement(Constants.GlBusXn + "organizationIdentifier",
                        GetContextRefAttribute(),
                        entityInformation.OrganizationalIdentifierInfos[0].OrganizationIdentifier
                    ),
                    new XElement(Constants.GlBusXn + "organizationDescription",
                        GetContextRefAttribute(),
                        entityInformation.OrganizationalIdentifierInfos[0].OrganizationDescription
                    )
                ),
                entityInformation.OrganizationalIdentifierInfos.Count > 1
                    ? new XElement(Constants.GlBusXn + "organizationIdentifiers",
                        new XElement(Constants.GlBusXn + "organizationIdentifier",
                            GetContextRefAttribute(),
                            entityInformation.OrganizationalIdentifierInfos[1].OrganizationIdentifier
                        ),
                        new XElement(Constants.GlBusXn + "organizationDescription",
                            GetContextRefAttribute(),
                            entityInformation.OrganizationalIdentifierInfos[1].OrganizationDescription
                        )
                    )
                    : null,
                entityInformation.OrganizationalIdentifierInfos.Count > 2
                    ? new XElement(Constants.GlBusXn + "organizationIdentifiers",
                        new XElement(Constants.GlBusXn + "organizationIdentifier",
                            GetContextRefAttribute(),
                            entityInformation.OrganizationalIdentifierInfos[2].OrganizationIdentifier
                        ),
                        new XElement(Constants.GlBusXn + "organizationDescription",
                            GetContextRefAttribute(),
                            entityInformation.OrganizationalIdentifierInfos[2].OrganizationDescription
                        )
                    )
                    : null,
                entityInformation.OrganizationalIdentifierInfos.Count > 3
                    ? new XElement(Constants.GlBusXn + "organizationIdentifiers",
                        new XElement(Constants.GlBusXn + "organizationIdentifier",
                            GetContextRefAttribute(),
                            entityInformation.OrganizationalIdentifierInfos[3].OrganizationIdentifier
                        ),
                        new XElement(Constants.GlBusXn + "organizationDescription",
                            GetContextRefAttribute(),
                            entityInformation.OrganizationalIdentifierInfos[3].OrganizationDescription
                        )
                    )
                    : null,
                new XElement(Constants.GlBusXn + "organizationAddress",
                    new XElement(Constants.GlBusXn + "organizationBuildingNumber",
                        GetContextRefAttribute(),
                        entityInformation.BuildingNumber
                    ),
                    new XElement(Constants.GlBusXn + "organizationAddressStreet",
                        GetContextRefAttribute(),
                        entityInformation.AddressStreet
                    ),
                    new XElement(Constants.GlBusXn + "organizationAddressStreet2",
                        GetContextRefAttribute(),
                        entityInformation.AddressStreet2
                    ),
                    new XElement(Constants.GlBusXn + "organizationAddressCity",
                        GetContextRefAttribute(),
                        entityInformation.AddressCity
                    ),
                    new XElement(Constants.GlBusXn + "organizationAddressZipOrPostalCode",
                        GetContextRefAttribute(),
                        entityInformation.AddressZipOrPostalCode
                    ),
                    new XElement(Constants.GlBusXn + "organizationAddressCountry",
                        GetContextRefAttribute(),
                        entityInformation.AddressCountry
                    )
                ),
                new XElement(Constants.GlBusXn + "entityWebSite",
                    new XElement(Constants.GlBusXn + "webSiteURL",
                        GetContextRefAttribute(),
                        entityInformation.WebSiteUrl
                    )
                ),
                new XElement(Constants.GlBusXn + "businessDescription",
                    GetContextRefAttribute(),
                    entityInformation.BusinessDescription
                ),
                new XElement(Constants.GlBusXn + "fiscalYearStart",
                    GetContextRefAttribute(),
                    entityInformation.FiscalYearStart
                ),
                new XElement(Constants.GlBusXn + "fiscalYearEnd",
                    GetContextRefAttribute(),
                    entityInformation.FiscalYearEnd
                ),
                GetAccountantInformations()
            );
        }

        /// <summary>
        /// Returns one accountantInformation element per accountant, in list order. Returns null
        /// for a null or empty list, so entityInformation ends with fiscalYearEnd.
        /// </summary>
        private List<XElement> GetAccountantInformations()
        {
            // Both checks are needed: the null test keeps Any from being called on a null list,
            // and the empty test keeps an empty list from adding nothing in a roundabout way.
            // Either case returns null, which the parent element ignores.
            if (_eDefter.Xbrl.AccountingEntries.EntityInformation.AccountantInformations == null ||
                !_eDefter.Xbrl.AccountingEntries.EntityInformation.AccountantInformations.Any())
                return null;

            var xElements = new List<XElement>();
            foreach (var accountantInfo in _eDefter.Xbrl.AccountingEntries.EntityInformation.AccountantInformations)
            {
                // Nests the accountant's name, a six-part address, the engagement description, and
                // phone, fax and email contact blocks. Every leaf is written even when its value
                // is empty.
                var xElement = new XElement(Constants.GlBusXn + "accountantInformation",
                    new XElement(Constants.GlBusXn + "accountantName",
                        GetContextRefAttribute(),
                        accountantInfo.AccountantName
                    ),
                    new XElement(Constants.GlBusXn + "accountantAddress",
                        new XElement(Constants.GlBusXn + "accountantBuildingNumber",
                            GetContextRefAttribute(),
                            accountantInfo.BuildingNumber
                        ),
                        new XElement(Constants.GlBusXn + "accountantStreet",
                            GetContextRefAttribute(),
                            accountantInfo.AddressStreet
                        ),
                        new XElement(Constants.GlBusXn + "accountantAddressStreet2",
                            GetContextRefAttribute(),
                            accountantInfo.AddressStreet2
                        ),
                        new XElement(Constants.GlBusXn + "accountantCity",
                            GetContextRefAttribute(),
                            accountantInfo.AddressCity
                        ),
                        new XElement(Constants.GlBusXn + "accountantCountry",
                            GetContextRefAttribute(),
                            accountantInfo.AddressCountry
                        ),
                        new XElement(Constants.GlBusXn + "accountantZipOrPostalCode",
                            GetContextRefAttribute(),
                            accountantInfo.AddressZipOrPostalCode
                        )
                    ),
                    new XElement(Constants.GlBusXn + "accountantEngagementTypeDescription",
                        GetContextRefAttribute(),
                        accountantInfo.EngagementTypeDescription
                    ),
                    new XElement(Constants.GlBusXn + "accountantContactInformation",
                        new XElement(Constants.GlBusXn + "accountantContactPhone",
                            new XElement(Constants.GlBusXn + "accountantContactPhoneNumberDescription",
                                GetContextRefAttribute(),
                                accountantInfo.PhoneNumberDescription
                            ),
                            new XElement(Constants.GlBusXn + "accountantContactPhoneNumber",
                                GetContextRefAttribute(),
                                accountantInfo.PhoneNumber
                            )
                        ),
                        new XElement(Constants.GlBusXn + "accountantContactFax",
                            new XElement(Constants.GlBusXn + "accountantContactFaxNumber",
                                GetContextRefAttribute(),
                                accountantInfo.FaxNumber
                            )
                        ),
                        new XElement(Constants.GlBusXn + "accountantContactEmail",
                            new XElement(Constants.GlBusXn + "accountantContactEmailAddress",
                                GetContextRefAttribute(),
                                accountantInfo.EmailAddress
                            )
                        )
                    )
                );

                xElements.Add(xElement);
            }

            return xElements;
        }

        /// <summary>
        /// Produces one entryHeader per model header, each followed by its entryDetail lines.
        /// Returns null, so no headers appear, when LastFisNo is null, empty or the string "0". For
        /// example, LastFisNo "0" yields an accountingEntries element with no entryHeader children,
        /// even if EntryHeaders holds items. GetDefaultCurrency uses the same test.
        /// </summary>
        private List<XElement> GetEntryHeaders()
        {
            // The comparison is on the string, so only the exact text "0" counts as zero.
            if (string.IsNullOrEmpty(_eDefter.LastFisNo) ||
                _eDefter.LastFisNo.Equals("0"))
                return null;

            var xElements = new List<XElement>();
            // Headers are written in the order the model lists them.
            foreach (var headers in _eDefter.Xbrl.AccountingEntries.EntryHeaders)
            {
                // batchID and batchDescription are both gated on BatchId being non-empty. A
                // description is dropped whenever BatchId is empty, whatever its own value. The
                // totals use the ledger currency unit, and decimals INF marks them as exact values
                // in XBRL terms.
                var xElement = new XElement(Constants.GlCorXn + "entryHeader",
                    string.IsNullOrEmpty(headers.BatchId) ? null : new XElement(Constants.GlBusXn + "batchID",
                        GetContextRefAttribute(),
                        headers.BatchId
                    ),
                    string.IsNullOrEmpty(headers.BatchId) ? null : new XElement(Constants.GlBusXn + "batchDescription",
                        GetContextRefAttribute(),
                        headers.BatchDescription
                    ),
                    new XElement(Constants.GlBusXn + "totalDebit",
                        GetContextRefAttribute(),
                        new XAttribute("decimals", "INF"),
                        new XAttribute("unitRef", _eDefter.LedgerCurrencyUnitId),
                        headers.TotalDebit
                    ),
                    new XElement(Constants.GlBusXn + "totalCredit",
                        GetContextRefAttribute(),
                        new XAttribute("decimals", "INF"),
                        new XAttribute("unitRef", _eDefter.LedgerCurrencyUnitId),
                        headers.TotalCredit)
                );

                // Details are appended after the totals, so inside each entryHeader every
                // entryDetail follows batch and total elements, in the model's order.
                foreach (var detail in headers.EntryDetails)
                {
                    // Each detail always writes lineNumber, lineNumberCounter, account, amount,
                    // debitCreditCode and postingDate. The currency block and the document,
                    // payment and comment fields are omitted when their source string is null or
                    // empty. A conditional that yields null adds nothing, so the remaining
                    // children keep their relative order.
                    xElement.Add(
                        new XElement(Constants.GlCorXn + "entryDetail",
                            new XElement(Constants.GlCorXn + "lineNumber", 
                                GetContextRefAttribute(),
                                detail.LineNumber
                            ),
                            new XElement(Constants.GlCorXn + "lineNumberCounter",
                                GetContextRefAttribute(),
                                new XAttribute("decimals", "INF"),
                                new XAttribute("unitRef", "countable"),
                                detail.LineNumberCounter),
                            new XElement(Constants.GlCorXn + "account",
                                new XElement(Constants.GlCorXn + "accountMainID",
                                    GetContextRefAttribute(),
                                    detail.AccountMainId),
                                new XElement(Constants.GlCorXn + "accountMainDescription",
                                    GetContextRefAttribute(),
                                    detail.AccountMainDescription),
                                new XElement(Constants.GlCorXn + "accountSub",
                                    new XElement(Constants.GlCorXn + "accountSubDescription",
                                        GetContextRefAttribute(),
                                        detail.AccountSubDescription),
                                    new XElement(Constants.GlCorXn + "accountSubID",
                                        GetContextRefAttribute(),
                                        detail.AccountSubId)
                                )
                            ),
                            new XElement(Constants.GlCorXn + "amount",
                                GetContextRefAttribute(),
                                new XAttribute("decimals", "INF"),
                                new XAttribute("unitRef", _eDefter.LedgerCurrencyUnitId),
                                detail.AmountAsString
                            ),
                            string.IsNullOrEmpty(detail.AmountCurrency) ? null : GetCurrencyDetails(detail),
                            new XElement(Constants.GlCorXn + "debitCreditCode",
                                GetContextRefAttribute(),
                                detail.DebitCreditCode),
                            new XElement(Constants.GlCorXn + "postingDate",
                                GetContextRefAttribute(),
                                detail.PostingDateAsString),
                            string.IsNullOrEmpty(detail.DocumentTypeAsString) ? null : 
                            new XElement(Constants.GlCorXn + "documentType",
                                GetContextRefAttribute(),
                                detail.DocumentTypeAsString),
                            string.IsNullOrEmpty(detail.DocumentTypeDescription) ? null :
                            new XElement(Constants.GlCorXn + "documentTypeDescription",
                                GetContextRefAttribute(),
                                detail.DocumentTypeDescription),
                            string.IsNullOrEmpty(detail.DocumentNumber) ? null :
                            new XElement(Constants.GlCorXn + "documentNumber",
                                GetContextRefAttribute(),
                                detail.DocumentNumber),
                            string.IsNullOrEmpty(detail.DocumentReference) ? null :
                            new XElement(Constants.GlCorXn + "documentReference",
                                GetContextRefAttribute(),
                                detail.DocumentReference),
                            string.IsNullOrEmpty(detail.DocumentDate) ? null :
                            new XElement(Constants.GlCorXn + "documentDate",
                                GetContextRefAttribute(),
                                detail.DocumentDate),
                            string.IsNullOrEmpty(detail.PaymentMethod) ? null : 
                            new XElement(Constants.GlBusXn + "paymentMethod",
                                GetContextRefAttribute(),
                                detail.PaymentMethod),
                            string.IsNullOrEmpty(detail.DetailComment) ? null :
                            new XElement(Constants.GlCorXn + "detailComment",
                                GetContextRefAttribute(),
                                detail.DetailComment)
                        )
                    );
                }

                // The header is added only after all its details are attached, so the returned
                // element is complete.
                xElements.Add(xElement);
            }

            return xElements;
        }

        /// <summary>
        /// Returns the seven gl-muc elements in a fixed order. The caller splices them into
        /// entryDetail between amount and debitCreditCode. It is called only when AmountCurrency is
        /// non-empty, and then all seven are written, even those whose values are empty.
        /// </summary>
        private List<XElement> GetCurrencyDetails(EntryDetail detail)
        {
            var xElements = new List<XElement>();

            // Written first, carrying the detail's AmountCurrency text; the same non-empty value
            // that made the caller include this block.
            xElements.Add(new XElement(Constants.GlMucXn + "amountCurrency",
                GetContextRefAttribute(),
                detail.AmountCurrency));
            xElements.Add(
                new XElement(Constants.GlMucXn + "amountOriginalExchangeRateDate",
                    GetContextRefAttribute(),
                    detail.AmountOriginalExchangeRateDate));
            // The original amount is tagged with the ledger currency unit and decimals INF, like
            // the other numeric facts in the document.
            xElements.Add(
                new XElement(Constants.GlMucXn + "amountOriginalAmount",
                    GetContextRefAttribute(),
                    new XAttribute("unitRef", _eDefter.LedgerCurrencyUnitId),
                    new XAttribute("decimals", "INF"),
                    detail.AmountOriginalAmount));
            xElements.Add(
                new XElement(Constants.GlMucXn + "amountOriginalCurrency",
                    GetContextRefAttribute(),
                    detail.AmountOriginalCurrency));
            // The exchange rate carries the same unitRef and decimals attributes as the original
            // amount.
            xElements.Add(
                new XElement(Constants.GlMucXn + "amountOriginalExchangeRate",
                    GetContextRefAttribute(),
                    new XAttribute("unitRef", _eDefter.LedgerCurrencyUnitId),
                    new XAttribute("decimals", "INF"),
                    detail.AmountOriginalExchangeRate));
            xElements.Add(
                new XElement(Constants.GlMucXn + "amountOriginalExchangeRateSource",
                    GetContextRefAttribute(),
                    detail.AmountOriginalExchangeRateSource));
            xElements.Add(
                new XElement(Constants.GlMucXn + "amountOriginalExchangeRateComment",
                    GetContextRefAttribute(),
                    detail.AmountOriginalExchangeRateComment));

            return xElements;
        }

        /// <summary>
        /// Adds defaultCurrency to documentInfo only when entry headers are written and at least
        /// one detail in any header has a non-empty AmountCurrency. For example, LastFisNo "125"
        /// with one detail whose AmountCurrency is set yields the element, while the same data with
        /// no currency on any detail yields nothing.
        /// </summary>
        private XElement GetDefaultCurrency()
        {
            // Same gate as GetEntryHeaders, so defaultCurrency never appears in a document that
            // has no entryHeader elements.
            if (string.IsNullOrEmpty(_eDefter.LastFisNo) ||
                _eDefter.LastFisNo.Equals("0"))
                return null;

            // Scans every detail of every header. The first non-empty AmountCurrency stops the
            // search, and an empty header list passes as false.
            if (_eDefter.Xbrl.AccountingEntries.EntryHeaders.Any(t =>
                t.EntryDetails.Any(d =>
                    !string.IsNullOrEmpty(d.AmountCurrency))) == false)
                return null;

            // The value is the ledger currency measure, the same source as the unit's measure
            // looked up in GetUnits by LedgerCurrencyUnitId.
            return new XElement(Constants.GlMucXn + "defaultCurrency",
                GetContextRefAttribute(),
                _eDefter.LedgerCurrencyMeasure);
        }
    }
}
