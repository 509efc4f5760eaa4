/*
 * Central store of the fixed strings and numbers the library uses. It holds XML namespace URIs
 * with the prefixes that its XPath selectors rely on, and XPath selectors for ledger XML. It also
 * holds display labels, year and month start points, service endpoint addresses, LINQ to XML
 * namespaces, file and directory names, registry value names and a few status numbers. The const
 * members are compiled into each caller, while the static readonly ones are read at run time, when
 * the class is first used.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace EDefterLib.utils
{
    /// <summary>
    /// ComVisible(false) keeps the class hidden from COM clients even when the assembly as a whole
    /// is COM visible.
    /// </summary>
    [ComVisible(false)]
    public static class Constants
    {
        /// <summary>
        /// These are the URIs behind the prefixes declared below. An XmlNamespaceManager must map
        /// gl-cor, gl-bus, xbrli, edefter and ds to these URIs before the selectors can match
        /// anything.
        /// </summary>
        public const string GlCorNameSpace = "http://www.xbrl.org/int/gl/cor/2006-10-25";
        public const string GlBusNameSpace = "http://www.xbrl.org/int/gl/bus/2006-10-25";
        public const string XbrliNameSpace = "http://www.xbrl.org/2003/instance";
        public const string EdefterNameSpace = "http://www.edefter.gov.tr";
        public const string SignatureNameSpace = "http://www.w3.org/2000/09/xmldsig#";

        public const string GlCorPrefix = "gl-cor";
        public const string GlBusPrefix = "gl-bus";
        public const string XbrliPrefix = "xbrli";
        public const string EdefterPrefix = "edefter";
        public const string EnvanterEdefterPrefix = "envanter";
        public const string SignaturePrefix = "ds";

        /// <summary>
        /// The leading // searches the whole document, so each selector matches every such node
        /// wherever it sits, and SelectSingleNode takes the first one in document order.
        /// </summary>
        public const string SignatureSelector = "//ds:SignatureValue";
        public const string IdentifierSelector = "//xbrli:identifier";
        public const string SourceApplicationSelector = "//gl-bus:sourceApplication";
        public const string OrganizationDescriptionSelector = "//gl-bus:organizationDescription";
        /// <summary>
        /// This is a bare qualified name with no // axis, so as an XPath it only matches a direct
        /// child of the context node.
        /// </summary>
        public const string OrganizationIdentifierNodeName = "gl-bus:organizationIdentifier";
        public const string BusinessDescriptionSelector = "//gl-bus:businessDescription";
        public const string UniqueIdSelector = "//gl-cor:accountingEntries/gl-cor:documentInfo/gl-cor:uniqueID";

        public const string PhoneNumberSelector = "//gl-bus:entityPhoneNumber/gl-bus:phoneNumber";
        public const string EmailAddressSelector = "//gl-bus:entityEmailAddress";
        public const string CitySelector = "//gl-bus:organizationAddressCity";
        public const string AccountantNameSelector = "//gl-bus:accountantName";
        public const string CreationDateSelector = "//gl-cor:creationDate";
        public const string YearStartSelector = "//gl-bus:fiscalYearStart";
        public const string YearEndSelector = "//gl-bus:fiscalYearEnd";
        public const string CoverStartSelector = "//gl-cor:periodCoveredStart";
        public const string CoverEndSelector = "//gl-cor:periodCoveredEnd";
        /// <summary>
        /// //gl-cor:entryHeader[last()] picks the last entryHeader among the siblings under each
        /// parent, not the last one in the whole document. With all headers under one
        /// accountingEntries, it is the final header, and the selector then takes that header's
        /// last entryNumberCounter. The next two selectors descend one level further, to the last
        /// entryDetail.
        /// </summary>
        public const string LastEntryNumberCounterSelector = "//gl-cor:entryHeader[last()]/gl-cor:entryNumberCounter[last()]";
        public const string LastDocumentReferenceSelector = "//gl-cor:entryHeader[last()]/gl-cor:entryDetail[last()]/gl-cor:documentReference[last()]";
        public const string LastLineNumberSelector = "//gl-cor:entryHeader[last()]/gl-cor:entryDetail[last()]/gl-cor:lineNumber[last()]";
        /// <summary>
        /// These selectors have no [last()], so they return the total of every entryHeader that has
        /// one.
        /// </summary>
        public const string TotalDebitSelector = "//gl-cor:entryHeader/gl-bus:totalDebit";
        public const string TotalCreditSelector = "//gl-cor:entryHeader/gl-bus:totalCredit";
        /// <summary>
        /// The single leading slash anchors this path, so it matches only when the root element is
        /// edefter:defter with xbrli:xbrl directly beneath it.
        /// </summary>
        public const string HeaderSelector = "/edefter:defter/xbrli:xbrl/gl-cor:accountingEntries/gl-cor:entryHeader";
        /// <summary>
        /// This path is relative, so it matches only the entryDetail children of the node it is
        /// evaluated from, such as a header returned by HeaderSelector.
        /// </summary>
        public const string EntryDetailSelector = "gl-cor:entryDetail";

        /// <summary>
        /// The static readonly description fields further down repeat these same label values.
        /// </summary>
        public const string OrganizationName = "Kurum Unvanı";
        public const string NameSurname = "Adı Soyadı";
        public const string BranchName = "Şube Adı";
        public const string BranchNo = "Şube No";
        /// <summary>
        /// This is a custom DateTime format string: a four-digit year, then a two-digit month and a
        /// two-digit day, joined by hyphens.
        /// </summary>
        public const string DateFormat = "yyyy-MM-dd";
        public const string SourceApplicationSeperator = "##";

        /// <summary>
        /// Each start point below is kept as a separate year and month integer, so a comparison has
        /// to check the year first and the month second.
        /// </summary>
        public const string DefterRaporBeratPartNo = "000000";
        public const int DefterRaporBeratYearStart = 2019;
        public const int DefterRaporBeratMonthStart = 1;
        public const string CurrentLedgerFileVersion = "9.0.23.0";
        public const int DefterBeratConcurrentYearStart = 2024;
        public const int DefterBeratConcurrentMonthStart = 1;
        public const int OnlyBuyukDefterBeratYearStart = 2025;
        public const int OnlyBuyukDefterBeratMonthStart = 1;
        /// <summary>
        /// These two are plain static fields, not readonly, so an assignment anywhere changes them
        /// for the whole process.
        /// </summary>
        public static DateTime DefaultSubscriptionDate = new DateTime(2584, 1, 1);
        public static DateTime DefaultExpireDate = new DateTime(2099, 1, 1);
        public const int EnvanterDefterYearStart = 2026;
        public const int EnvanterDefterMonthStart = 1;

        public const string GIBTestAddress = "https://edeftertest.gib.gov.tr/edefter/services/EDefterWsPort";
        public const string GIBLiveAddress = "https://edefter.gib.gov.tr/edefter/services/EDefterWsPort";

        public const string EbookDysStagingAddress = "https://dys-staging.vendor.example";
        public const string EbookDysLiveAddress = "https://dys.vendor.example";

        public const string EbookJalriLioStagingAddress = "https://consent-test.vendor.example";
        public const string EbookJalriLioLiveAddress = "https://consent.vendor.example";

        public const string JalriLioIdmStagingAddress = "http://idm-staging.vendor.example";
        public const string JalriLioIdmLiveAddress = "https://idm.vendor.example";

        /// <summary>
        /// Combining one of these with a local name, as in GlCorXn + "entryHeader", yields the
        /// XName that LINQ to XML uses to find or create elements. Several of them reuse the const
        /// URIs above, so the XPath style and the LINQ style share one source.
        /// </summary>
        public static readonly XNamespace EDefterXn = EdefterNameSpace;
        public static readonly XNamespace XadesXn = "http://uri.etsi.org/01903/v1.3.2#";
        public static readonly XNamespace XlinkXn = "http://www.w3.org/1999/xlink";
        public static readonly XNamespace DsXn = SignatureNameSpace;
        public static readonly XNamespace XlXn = "http://www.xbrl.org/2003/XLink";
        public static readonly XNamespace XbrliXn = XbrliNameSpace;
        public static readonly XNamespace LinkXn = "http://www.xbrl.org/2003/linkbase";
        public static readonly XNamespace GlBusXn = GlBusNameSpace;
        public static readonly XNamespace GlCorXn = GlCorNameSpace;
        public static readonly XNamespace GlGenXn = "http://www.xbrl.org/int/gl/gen/2006-10-25";
        public static readonly XNamespace PltXn = "http://www.xbrl.org/int/gl/plt/2006-10-25";
        public static readonly XNamespace XsiXn = "http://www.w3.org/2001/XMLSchema-instance";
        public static readonly XNamespace Iso639Xn = "http://www.xbrl.org/2005/iso639";
        public static readonly XNamespace GlPltXn = "http://www.xbrl.org/int/gl/plt/2006-10-25";
        public static readonly XNamespace Iso4217Xn = "http://www.xbrl.org/2003/iso4217";
        public static readonly XNamespace GlMucXn = "http://www.xbrl.org/int/gl/muc/2006-10-25";

        /// <summary>
        /// This composite format has six placeholders. string.Format with the arguments a, b, c, d,
        /// e, f gives a-bc-d-ef.xml, so {1} joins {2}, and {4} joins {5}, with no separator.
        /// </summary>
        public static readonly string FileNameFormat = "{0}-{1}{2}-{3}-{4}{5}.xml";
        public static readonly string XsltDirectoryName = "xslt";
        public static readonly string XmlDirectoryName = "xml";
        public static readonly string ZipDirectoryName = "zip";

        public static readonly string BeratXsltFileName = "berat.xslt";
        public static readonly string YevmiyeXsltFileName = "yevmiye.xslt";
        public static readonly string KebirXsltFileName = "kebir.xslt";
        public static readonly string YevmiyeDorlevelXsltFileName = "yevmiye_dorlevel.xslt";
        public static readonly string KebirDorlevelXsltFileName = "kebir_dorlevel.xslt";
        public static readonly string DefterRaporBeratXsltFileName = "defterraporu.xslt";
        public static readonly string EnvanterXsltFileName = "envanter.xslt";

        public static readonly string EDefterPathRegistryKey = "EDefterPath";
        public static readonly string EDefterLogPathRegistryKey = "EDefterLogPath";

        /// <summary>
        /// These fields read the const labels at run time, so code compiled against them sees a
        /// changed label without being recompiled, unlike direct use of the consts.
        /// </summary>
        public static readonly string BranchCodeDescription = BranchNo;
        public static readonly string BranchNameDescription = BranchName;
        public static readonly string InstitutionOrganizationDescription = OrganizationName;
        public static readonly string NameSurnameOrganizationDescription = NameSurname;

        public static readonly string DocumentTypeOther = "other";
        public static readonly string DocumentTypeInvoice = "invoice";
        public static readonly string DocumentTypeCheck = "check";
        public static readonly int DefaultServisDurumKodu = -9876;
        /// <summary>
        /// The C# literal holds a single backslash character.
        /// </summary>
        public static readonly string SaveZipFolderPath = "\\";
        public static readonly int ServiceQueryError = -98765;
        public static readonly int ApprovalDeletedFromGib = 3;
        /// <summary>
        /// Both separators are captured from the culture of whichever thread first touches this
        /// class and then stay fixed. A later culture change, or a different culture on another
        /// thread, is not reflected.
        /// </summary>
        public static readonly string numGrpSep = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSeparator;
        public static readonly string numDecSep = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        public static readonly string EDefterAllowShareInfoRegistryKey = "EDEFTER";
        public static readonly string EDefterAllowShareInfoRegistryName = "NOTSHOWOFFER";
    }
}
