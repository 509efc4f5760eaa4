//------------------------------------------------------------------------------
// Strongly typed access to Resources.resx: the messages and ledger stylesheets the core library reads.
//------------------------------------------------------------------------------

namespace EDefterLib.Properties {
    using System;


    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("EDefterLib.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }


        internal static string AccounMainIdRequired {
            get {
                return ResourceManager.GetString("AccounMainIdRequired", resourceCulture);
            }
        }

        internal static string AccountMainDescriptionRequired {
            get {
                return ResourceManager.GetString("AccountMainDescriptionRequired", resourceCulture);
            }
        }

        internal static string AccountSubDescriptionRequired {
            get {
                return ResourceManager.GetString("AccountSubDescriptionRequired", resourceCulture);
            }
        }

        internal static string AccountSubIdMustStartWithAccountMainId {
            get {
                return ResourceManager.GetString("AccountSubIdMustStartWithAccountMainId", resourceCulture);
            }
        }

        internal static string AccountSubIdRequired {
            get {
                return ResourceManager.GetString("AccountSubIdRequired", resourceCulture);
            }
        }

        internal static string AccountantEngagementTypeDescriptionRequired {
            get {
                return ResourceManager.GetString("AccountantEngagementTypeDescriptionRequired", resourceCulture);
            }
        }

        internal static string AccountantNameRequired {
            get {
                return ResourceManager.GetString("AccountantNameRequired", resourceCulture);
            }
        }

        internal static string AccountsNotAllowedForLedgerWithoutDetail {
            get {
                return ResourceManager.GetString("AccountsNotAllowedForLedgerWithoutDetail", resourceCulture);
            }
        }

        internal static string AmountMustBeGreaterThanZero {
            get {
                return ResourceManager.GetString("AmountMustBeGreaterThanZero", resourceCulture);
            }
        }

        internal static string BeratApprovalUploadedSuccessfullyFromService {
            get {
                return ResourceManager.GetString("BeratApprovalUploadedSuccessfullyFromService", resourceCulture);
            }
        }

        internal static string BrancCodeAndNameShouldExistsTogether {
            get {
                return ResourceManager.GetString("BrancCodeAndNameShouldExistsTogether", resourceCulture);
            }
        }

        internal static string BranchCodeIdentifierMustBeFourDigits {
            get {
                return ResourceManager.GetString("BranchCodeIdentifierMustBeFourDigits", resourceCulture);
            }
        }

        internal static string BranchNameIdentifierMustBeAtLeastTwoCharecters {
            get {
                return ResourceManager.GetString("BranchNameIdentifierMustBeAtLeastTwoCharecters", resourceCulture);
            }
        }

        internal static string BusinessDescriptionRequired {
            get {
                return ResourceManager.GetString("BusinessDescriptionRequired", resourceCulture);
            }
        }

        internal static string DefterBeratConcurrentOnlyBuyukDefterBeratUploadDateNotValid {
            get {
                return ResourceManager.GetString("DefterBeratConcurrentOnlyBuyukDefterBeratUploadDateNotValid", resourceCulture);
            }
        }

        internal static string DefterBeratConcurrentOnlyBuyukDefterUploadSysDateNotValid {
            get {
                return ResourceManager.GetString("DefterBeratConcurrentOnlyBuyukDefterUploadSysDateNotValid", resourceCulture);
            }
        }

        internal static string DefterBeratConcurrentUploadDateNotValid {
            get {
                return ResourceManager.GetString("DefterBeratConcurrentUploadDateNotValid", resourceCulture);
            }
        }

        internal static string DefterBeratConcurrentUploadSysDateNotValid {
            get {
                return ResourceManager.GetString("DefterBeratConcurrentUploadSysDateNotValid", resourceCulture);
            }
        }

        internal static string DefterRaporBeratDateNotValid {
            get {
                return ResourceManager.GetString("DefterRaporBeratDateNotValid", resourceCulture);
            }
        }

        internal static string DefterRaporBeratSysDateNotValid {
            get {
                return ResourceManager.GetString("DefterRaporBeratSysDateNotValid", resourceCulture);
            }
        }

        internal static string DocumentDateAndDocumentNumberExistsForCheck {
            get {
                return ResourceManager.GetString("DocumentDateAndDocumentNumberExistsForCheck", resourceCulture);
            }
        }

        internal static string DocumentDateAndDocumentNumberExistsForInvioce {
            get {
                return ResourceManager.GetString("DocumentDateAndDocumentNumberExistsForInvioce", resourceCulture);
            }
        }

        internal static string DocumentDateAndDocumentNumberExistsForOther {
            get {
                return ResourceManager.GetString("DocumentDateAndDocumentNumberExistsForOther", resourceCulture);
            }
        }

        internal static string DocumentReferenceMustBeEqualToEntryNumber {
            get {
                return ResourceManager.GetString("DocumentReferenceMustBeEqualToEntryNumber", resourceCulture);
            }
        }

        internal static string DocumentTypeDescriptionRequiredWhenOther {
            get {
                return ResourceManager.GetString("DocumentTypeDescriptionRequiredWhenOther", resourceCulture);
            }
        }

        internal static string EnteredByMustBeAtLeastTwoCharacters {
            get {
                return ResourceManager.GetString("EnteredByMustBeAtLeastTwoCharacters", resourceCulture);
            }
        }

        internal static string EnteredDateRequired {
            get {
                return ResourceManager.GetString("EnteredDateRequired", resourceCulture);
            }
        }

        internal static string EntityEmailAddressRequired {
            get {
                return ResourceManager.GetString("EntityEmailAddressRequired", resourceCulture);
            }
        }

        internal static string EntityPhoneNumberRequired {
            get {
                return ResourceManager.GetString("EntityPhoneNumberRequired", resourceCulture);
            }
        }

        internal static string EntityWebSiteRequired {
            get {
                return ResourceManager.GetString("EntityWebSiteRequired", resourceCulture);
            }
        }

        internal static string EntryHeaderMustHaveAtLeastTwoDetails {
            get {
                return ResourceManager.GetString("EntryHeaderMustHaveAtLeastTwoDetails", resourceCulture);
            }
        }

        internal static string EntryNumberCounterDisOrdered {
            get {
                return ResourceManager.GetString("EntryNumberCounterDisOrdered", resourceCulture);
            }
        }

        internal static string EnvanterDefterDateNotValid {
            get {
                return ResourceManager.GetString("EnvanterDefterDateNotValid", resourceCulture);
            }
        }

        internal static string EnvanterDefterSysDateNotValid {
            get {
                return ResourceManager.GetString("EnvanterDefterSysDateNotValid", resourceCulture);
            }
        }

        internal static string FiscalEndMustBeGreaterThanStart {
            get {
                return ResourceManager.GetString("FiscalEndMustBeGreaterThanStart", resourceCulture);
            }
        }

        internal static string FiscalYearEndRequired {
            get {
                return ResourceManager.GetString("FiscalYearEndRequired", resourceCulture);
            }
        }

        internal static string FiscalYearStartRequired {
            get {
                return ResourceManager.GetString("FiscalYearStartRequired", resourceCulture);
            }
        }

        internal static string InstitutionOrganizationIdentifierRequired {
            get {
                return ResourceManager.GetString("InstitutionOrganizationIdentifierRequired", resourceCulture);
            }
        }

        internal static string InstutionIdentifierLengthMustBeAtLeastTwo {
            get {
                return ResourceManager.GetString("InstutionIdentifierLengthMustBeAtLeastTwo", resourceCulture);
            }
        }

        internal static string LedgerApprovalNotFound {
            get {
                return ResourceManager.GetString("LedgerApprovalNotFound", resourceCulture);
            }
        }

        internal static string LineNumberCounterShouldBeEqualToEntryNumberCounter {
            get {
                return ResourceManager.GetString("LineNumberCounterShouldBeEqualToEntryNumberCounter", resourceCulture);
            }
        }

        internal static string LineNumberDisordered {
            get {
                return ResourceManager.GetString("LineNumberDisordered", resourceCulture);
            }
        }

        internal static string LineNumberRequired {
            get {
                return ResourceManager.GetString("LineNumberRequired", resourceCulture);
            }
        }

        internal static string MaxFileLengthExceededMsg {
            get {
                return ResourceManager.GetString("MaxFileLengthExceededMsg", resourceCulture);
            }
        }

        internal static string MoreThanTwoDecimalPlacesUsage {
            get {
                return ResourceManager.GetString("MoreThanTwoDecimalPlacesUsage", resourceCulture);
            }
        }

        internal static string OrganizationAddressCityRequired {
            get {
                return ResourceManager.GetString("OrganizationAddressCityRequired", resourceCulture);
            }
        }

        internal static string OrganizationAddressStreetRequired {
            get {
                return ResourceManager.GetString("OrganizationAddressStreetRequired", resourceCulture);
            }
        }

        internal static string OrganizationBuildingNumberRequired {
            get {
                return ResourceManager.GetString("OrganizationBuildingNumberRequired", resourceCulture);
            }
        }

        internal static string OrganizationCountryRequired {
            get {
                return ResourceManager.GetString("OrganizationCountryRequired", resourceCulture);
            }
        }

        internal static string OrganizationIdentifiersRequired {
            get {
                return ResourceManager.GetString("OrganizationIdentifiersRequired", resourceCulture);
            }
        }

        internal static string OrganizationZipOrPostalCodeRequired {
            get {
                return ResourceManager.GetString("OrganizationZipOrPostalCodeRequired", resourceCulture);
            }
        }

        internal static string PostingDateMustBeEqualToEnteredDate {
            get {
                return ResourceManager.GetString("PostingDateMustBeEqualToEnteredDate", resourceCulture);
            }
        }

        internal static string PostingDateRequired {
            get {
                return ResourceManager.GetString("PostingDateRequired", resourceCulture);
            }
        }

        internal static string ProblemOnConnectingSso {
            get {
                return ResourceManager.GetString("ProblemOnConnectingSso", resourceCulture);
            }
        }

        internal static string TimeStampRequired {
            get {
                return ResourceManager.GetString("TimeStampRequired", resourceCulture);
            }
        }

        internal static string TotalDebitShouldBeEqualToTotalCredit {
            get {
                return ResourceManager.GetString("TotalDebitShouldBeEqualToTotalCredit", resourceCulture);
            }
        }

        internal static string UndefinedVknError {
            get {
                return ResourceManager.GetString("UndefinedVknError", resourceCulture);
            }
        }

        internal static string UsingOlderSsoVersion {
            get {
                return ResourceManager.GetString("UsingOlderSsoVersion", resourceCulture);
            }
        }

        internal static string UsingSsoVersion10 {
            get {
                return ResourceManager.GetString("UsingSsoVersion10", resourceCulture);
            }
        }

        internal static string WhenDocumentDateExistsDocumentTypeMustExists {
            get {
                return ResourceManager.GetString("WhenDocumentDateExistsDocumentTypeMustExists", resourceCulture);
            }
        }

        internal static string WhenDocumentNumberExistsDocumentTypeMustExists {
            get {
                return ResourceManager.GetString("WhenDocumentNumberExistsDocumentTypeMustExists", resourceCulture);
            }
        }

        internal static string berat {
            get {
                return ResourceManager.GetString("berat", resourceCulture);
            }
        }

        internal static string yevmiye {
            get {
                return ResourceManager.GetString("yevmiye", resourceCulture);
            }
        }

        internal static string kebir {
            get {
                return ResourceManager.GetString("kebir", resourceCulture);
            }
        }

        internal static string yevmiye_dorlevel {
            get {
                return ResourceManager.GetString("yevmiye_dorlevel", resourceCulture);
            }
        }

        internal static string kebir_dorlevel {
            get {
                return ResourceManager.GetString("kebir_dorlevel", resourceCulture);
            }
        }

        internal static string defterraporu {
            get {
                return ResourceManager.GetString("defterraporu", resourceCulture);
            }
        }

        internal static string envanter {
            get {
                return ResourceManager.GetString("envanter", resourceCulture);
            }
        }
    }
}
