namespace Pelravel.Responder.App.ViewModels.Search.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Pelravel.Responder.App.ViewModels.Search.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string Barcode_Classification {
            get {
                return ResourceManager.GetString("Barcode_Classification", resourceCulture);
            }
        }
        
        public static string Barcode_DocumentDiscriminator {
            get {
                return ResourceManager.GetString("Barcode_DocumentDiscriminator", resourceCulture);
            }
        }
        
        public static string Barcode_Endorsements {
            get {
                return ResourceManager.GetString("Barcode_Endorsements", resourceCulture);
            }
        }
        
        public static string Barcode_ExpirationDate {
            get {
                return ResourceManager.GetString("Barcode_ExpirationDate", resourceCulture);
            }
        }
        
        public static string Barcode_Eyes {
            get {
                return ResourceManager.GetString("Barcode_Eyes", resourceCulture);
            }
        }
        
        public static string Barcode_Hair {
            get {
                return ResourceManager.GetString("Barcode_Hair", resourceCulture);
            }
        }
        
        public static string Barcode_Height {
            get {
                return ResourceManager.GetString("Barcode_Height", resourceCulture);
            }
        }
        
        public static string Barcode_IssuedDate {
            get {
                return ResourceManager.GetString("Barcode_IssuedDate", resourceCulture);
            }
        }
        
        public static string Barcode_License {
            get {
                return ResourceManager.GetString("Barcode_License", resourceCulture);
            }
        }
        
        public static string Barcode_PhysicalDetails {
            get {
                return ResourceManager.GetString("Barcode_PhysicalDetails", resourceCulture);
            }
        }
        
        public static string Barcode_RaceEthnicity {
            get {
                return ResourceManager.GetString("Barcode_RaceEthnicity", resourceCulture);
            }
        }
        
        public static string Barcode_Restrictions {
            get {
                return ResourceManager.GetString("Barcode_Restrictions", resourceCulture);
            }
        }
        
        public static string Barcode_Sex {
            get {
                return ResourceManager.GetString("Barcode_Sex", resourceCulture);
            }
        }
        
        public static string Barcode_Weight {
            get {
                return ResourceManager.GetString("Barcode_Weight", resourceCulture);
            }
        }
        
        public static string Search_AddEntity {
            get {
                return ResourceManager.GetString("Search_AddEntity", resourceCulture);
            }
        }
        
        public static string Search_AddLocationBtn {
            get {
                return ResourceManager.GetString("Search_AddLocationBtn", resourceCulture);
            }
        }
        
        public static string Search_AddSearchInputToCurrent {
            get {
                return ResourceManager.GetString("Search_AddSearchInputToCurrent", resourceCulture);
            }
        }
        
        public static string Search_AddSearchInputToReport {
            get {
                return ResourceManager.GetString("Search_AddSearchInputToReport", resourceCulture);
            }
        }
        
        public static string Search_AddToCurrentReport {
            get {
                return ResourceManager.GetString("Search_AddToCurrentReport", resourceCulture);
            }
        }
        
        public static string Search_AddToReport {
            get {
                return ResourceManager.GetString("Search_AddToReport", resourceCulture);
            }
        }
        
        public static string Search_AgeYearsOld {
            get {
                return ResourceManager.GetString("Search_AgeYearsOld", resourceCulture);
            }
        }
        
        public static string Search_AlertPlural {
            get {
                return ResourceManager.GetString("Search_AlertPlural", resourceCulture);
            }
        }
        
        public static string Search_AlertSingular {
            get {
                return ResourceManager.GetString("Search_AlertSingular", resourceCulture);
            }
        }
        
        public static string Search_AssociatedRecord_DateAssociated {
            get {
                return ResourceManager.GetString("Search_AssociatedRecord_DateAssociated", resourceCulture);
            }
        }
        
        public static string Search_AssociatedRecord_Description {
            get {
                return ResourceManager.GetString("Search_AssociatedRecord_Description", resourceCulture);
            }
        }
        
        public static string Search_AssociatedRecord_Record {
            get {
                return ResourceManager.GetString("Search_AssociatedRecord_Record", resourceCulture);
            }
        }
        
        public static string Search_AssociatedRecord_Relationship {
            get {
                return ResourceManager.GetString("Search_AssociatedRecord_Relationship", resourceCulture);
            }
        }
        
        public static string Search_AssociatedRecord_Type {
            get {
                return ResourceManager.GetString("Search_AssociatedRecord_Type", resourceCulture);
            }
        }
        
        public static string Search_AssociatedRecords_AllFilterString {
            get {
                return ResourceManager.GetString("Search_AssociatedRecords_AllFilterString", resourceCulture);
            }
        }
        
        public static string Search_AssociationsWithCount {
            get {
                return ResourceManager.GetString("Search_AssociationsWithCount", resourceCulture);
            }
        }
        
        public static string Search_Back {
            get {
                return ResourceManager.GetString("Search_Back", resourceCulture);
            }
        }
        
        public static string Search_BarcodeError {
            get {
                return ResourceManager.GetString("Search_BarcodeError", resourceCulture);
            }
        }
        
        public static string Search_BarcodeResultTitle {
            get {
                return ResourceManager.GetString("Search_BarcodeResultTitle", resourceCulture);
            }
        }
        
        public static string Search_Clear {
            get {
                return ResourceManager.GetString("Search_Clear", resourceCulture);
            }
        }
        
        public static string Search_ClearBtn {
            get {
                return ResourceManager.GetString("Search_ClearBtn", resourceCulture);
            }
        }
        
        public static string Search_Confirm {
            get {
                return ResourceManager.GetString("Search_Confirm", resourceCulture);
            }
        }
        
        public static string Search_CopyRawTextLine {
            get {
                return ResourceManager.GetString("Search_CopyRawTextLine", resourceCulture);
            }
        }
        
        public static string Search_DatabaseDisplayError {
            get {
                return ResourceManager.GetString("Search_DatabaseDisplayError", resourceCulture);
            }
        }
        
        public static string Search_DOB {
            get {
                return ResourceManager.GetString("Search_DOB", resourceCulture);
            }
        }
        
        public static string Search_DriversLicense {
            get {
                return ResourceManager.GetString("Search_DriversLicense", resourceCulture);
            }
        }
        
        public static string Search_EditRequest {
            get {
                return ResourceManager.GetString("Search_EditRequest", resourceCulture);
            }
        }
        
        public static string Search_EmptyField {
            get {
                return ResourceManager.GetString("Search_EmptyField", resourceCulture);
            }
        }
        
        public static string Search_EmptyValue {
            get {
                return ResourceManager.GetString("Search_EmptyValue", resourceCulture);
            }
        }
        
        public static string Search_EnableStateLink {
            get {
                return ResourceManager.GetString("Search_EnableStateLink", resourceCulture);
            }
        }
        
        public static string Search_EnterText {
            get {
                return ResourceManager.GetString("Search_EnterText", resourceCulture);
            }
        }
        
        public static string Search_EntitySearchTitle {
            get {
                return ResourceManager.GetString("Search_EntitySearchTitle", resourceCulture);
            }
        }
        
        public static string Search_Error {
            get {
                return ResourceManager.GetString("Search_Error", resourceCulture);
            }
        }
        
        public static string Search_ErrorRetrieveRMSResult {
            get {
                return ResourceManager.GetString("Search_ErrorRetrieveRMSResult", resourceCulture);
            }
        }
        
        public static string Search_ExpiredLicense {
            get {
                return ResourceManager.GetString("Search_ExpiredLicense", resourceCulture);
            }
        }
        
        public static string Search_ExpiredRegistration {
            get {
                return ResourceManager.GetString("Search_ExpiredRegistration", resourceCulture);
            }
        }
        
        public static string Search_Expiry {
            get {
                return ResourceManager.GetString("Search_Expiry", resourceCulture);
            }
        }
        
        public static string Search_FieldSeparator {
            get {
                return ResourceManager.GetString("Search_FieldSeparator", resourceCulture);
            }
        }
        
        public static string Search_Image {
            get {
                return ResourceManager.GetString("Search_Image", resourceCulture);
            }
        }
        
        public static string Search_ImageReturnCount {
            get {
                return ResourceManager.GetString("Search_ImageReturnCount", resourceCulture);
            }
        }
        
        public static string Search_LabelValueSeparator {
            get {
                return ResourceManager.GetString("Search_LabelValueSeparator", resourceCulture);
            }
        }
        
        public static string Search_LblOr {
            get {
                return ResourceManager.GetString("Search_LblOr", resourceCulture);
            }
        }
        
        public static string Search_LocalRMS {
            get {
                return ResourceManager.GetString("Search_LocalRMS", resourceCulture);
            }
        }
        
        public static string Search_MenuItem {
            get {
                return ResourceManager.GetString("Search_MenuItem", resourceCulture);
            }
        }
        
        public static string Search_Mobile {
            get {
                return ResourceManager.GetString("Search_Mobile", resourceCulture);
            }
        }
        
        public static string Search_MoreHistoryBtn {
            get {
                return ResourceManager.GetString("Search_MoreHistoryBtn", resourceCulture);
            }
        }
        
        public static string Search_NoRecentSearch {
            get {
                return ResourceManager.GetString("Search_NoRecentSearch", resourceCulture);
            }
        }
        
        public static string Search_NoRecordResults {
            get {
                return ResourceManager.GetString("Search_NoRecordResults", resourceCulture);
            }
        }
        
        public static string Search_NoResults {
            get {
                return ResourceManager.GetString("Search_NoResults", resourceCulture);
            }
        }
        
        public static string Search_NoResultsGroup {
            get {
                return ResourceManager.GetString("Search_NoResultsGroup", resourceCulture);
            }
        }
        
        public static string Search_NoRMSResults {
            get {
                return ResourceManager.GetString("Search_NoRMSResults", resourceCulture);
            }
        }
        
        public static string Search_NotSearched {
            get {
                return ResourceManager.GetString("Search_NotSearched", resourceCulture);
            }
        }
        
        public static string Search_NotSubmitted {
            get {
                return ResourceManager.GetString("Search_NotSubmitted", resourceCulture);
            }
        }
        
        public static string Search_NoValidBarcodeData {
            get {
                return ResourceManager.GetString("Search_NoValidBarcodeData", resourceCulture);
            }
        }
        
        public static string Search_OpenBarcode {
            get {
                return ResourceManager.GetString("Search_OpenBarcode", resourceCulture);
            }
        }
        
        public static string Search_OpenFile {
            get {
                return ResourceManager.GetString("Search_OpenFile", resourceCulture);
            }
        }
        
        public static string Search_OverflowAlerts {
            get {
                return ResourceManager.GetString("Search_OverflowAlerts", resourceCulture);
            }
        }
        
        public static string Search_PendingCount {
            get {
                return ResourceManager.GetString("Search_PendingCount", resourceCulture);
            }
        }
        
        public static string Search_PersonBtn {
            get {
                return ResourceManager.GetString("Search_PersonBtn", resourceCulture);
            }
        }
        
        public static string Search_Pounds {
            get {
                return ResourceManager.GetString("Search_Pounds", resourceCulture);
            }
        }
        
        public static string Search_Reauthenticate {
            get {
                return ResourceManager.GetString("Search_Reauthenticate", resourceCulture);
            }
        }
        
        public static string Search_RecentSearchCount {
            get {
                return ResourceManager.GetString("Search_RecentSearchCount", resourceCulture);
            }
        }
        
        public static string Search_RedownloadingResponses {
            get {
                return ResourceManager.GetString("Search_RedownloadingResponses", resourceCulture);
            }
        }
        
        public static string Search_ResultCount {
            get {
                return ResourceManager.GetString("Search_ResultCount", resourceCulture);
            }
        }
        
        public static string Search_ResultPlural {
            get {
                return ResourceManager.GetString("Search_ResultPlural", resourceCulture);
            }
        }
        
        public static string Search_ResultsExpired {
            get {
                return ResourceManager.GetString("Search_ResultsExpired", resourceCulture);
            }
        }
        
        public static string Search_ResultSingular {
            get {
                return ResourceManager.GetString("Search_ResultSingular", resourceCulture);
            }
        }
        
        public static string Search_RetrieveRMSResult {
            get {
                return ResourceManager.GetString("Search_RetrieveRMSResult", resourceCulture);
            }
        }
        
        public static string Search_RMS {
            get {
                return ResourceManager.GetString("Search_RMS", resourceCulture);
            }
        }
        
        public static string Search_RMSOnlyLabel {
            get {
                return ResourceManager.GetString("Search_RMSOnlyLabel", resourceCulture);
            }
        }
        
        public static string Search_Scan {
            get {
                return ResourceManager.GetString("Search_Scan", resourceCulture);
            }
        }
        
        public static string Search_ScanDriverLicense {
            get {
                return ResourceManager.GetString("Search_ScanDriverLicense", resourceCulture);
            }
        }
        
        public static string Search_ScanVehicleDocument {
            get {
                return ResourceManager.GetString("Search_ScanVehicleDocument", resourceCulture);
            }
        }
        
        public static string Search_SearchAgain {
            get {
                return ResourceManager.GetString("Search_SearchAgain", resourceCulture);
            }
        }
        
        public static string Search_SearchBtn {
            get {
                return ResourceManager.GetString("Search_SearchBtn", resourceCulture);
            }
        }
        
        public static string Search_Searched {
            get {
                return ResourceManager.GetString("Search_Searched", resourceCulture);
            }
        }
        
        public static string Search_SearchFailed {
            get {
                return ResourceManager.GetString("Search_SearchFailed", resourceCulture);
            }
        }
        
        public static string Search_SearchFor {
            get {
                return ResourceManager.GetString("Search_SearchFor", resourceCulture);
            }
        }
        
        public static string Search_SearchHistoryFilterWatermark {
            get {
                return ResourceManager.GetString("Search_SearchHistoryFilterWatermark", resourceCulture);
            }
        }
        
        public static string Search_Searching {
            get {
                return ResourceManager.GetString("Search_Searching", resourceCulture);
            }
        }
        
        public static string Search_SearchResults {
            get {
                return ResourceManager.GetString("Search_SearchResults", resourceCulture);
            }
        }
        
        public static string Search_SearchResultsTitle {
            get {
                return ResourceManager.GetString("Search_SearchResultsTitle", resourceCulture);
            }
        }
        
        public static string Search_SignedInStateAndFederal {
            get {
                return ResourceManager.GetString("Search_SignedInStateAndFederal", resourceCulture);
            }
        }
        
        public static string Search_StartDatabaseSearch {
            get {
                return ResourceManager.GetString("Search_StartDatabaseSearch", resourceCulture);
            }
        }
        
        public static string Search_StateFederal {
            get {
                return ResourceManager.GetString("Search_StateFederal", resourceCulture);
            }
        }
        
        public static string Search_StateLinkSignOutMessage {
            get {
                return ResourceManager.GetString("Search_StateLinkSignOutMessage", resourceCulture);
            }
        }
        
        public static string Search_StateLinkAuthenticating {
            get {
                return ResourceManager.GetString("Search_StateLinkAuthenticating", resourceCulture);
            }
        }
        
        public static string Search_StateLinkAuthError {
            get {
                return ResourceManager.GetString("Search_StateLinkAuthError", resourceCulture);
            }
        }
        
        public static string Search_StateLinkAuthErrorToast {
            get {
                return ResourceManager.GetString("Search_StateLinkAuthErrorToast", resourceCulture);
            }
        }
        
        public static string Search_StateLinkDesc {
            get {
                return ResourceManager.GetString("Search_StateLinkDesc", resourceCulture);
            }
        }
        
        public static string Search_StateLinkError {
            get {
                return ResourceManager.GetString("Search_StateLinkError", resourceCulture);
            }
        }
        
        public static string Search_StateLinkStateFallback {
            get {
                return ResourceManager.GetString("Search_StateLinkStateFallback", resourceCulture);
            }
        }
        
        public static string Search_StateLinkTitle {
            get {
                return ResourceManager.GetString("Search_StateLinkTitle", resourceCulture);
            }
        }
        
        public static string Search_SubmitBtn {
            get {
                return ResourceManager.GetString("Search_SubmitBtn", resourceCulture);
            }
        }
        
        public static string Search_SubmitSearchError {
            get {
                return ResourceManager.GetString("Search_SubmitSearchError", resourceCulture);
            }
        }
        
        public static string Search_SubmitSearchErrorRetry {
            get {
                return ResourceManager.GetString("Search_SubmitSearchErrorRetry", resourceCulture);
            }
        }
        
        public static string Search_SubmittedByFormat {
            get {
                return ResourceManager.GetString("Search_SubmittedByFormat", resourceCulture);
            }
        }
        
        public static string Search_SummaryDetails {
            get {
                return ResourceManager.GetString("Search_SummaryDetails", resourceCulture);
            }
        }
        
        public static string Search_TextResponseResultCount {
            get {
                return ResourceManager.GetString("Search_TextResponseResultCount", resourceCulture);
            }
        }
        
        public static string Search_TextResponseSearchWatermark {
            get {
                return ResourceManager.GetString("Search_TextResponseSearchWatermark", resourceCulture);
            }
        }
        
        public static string Search_TextResponseTitle {
            get {
                return ResourceManager.GetString("Search_TextResponseTitle", resourceCulture);
            }
        }
        
        public static string Search_TextReturn {
            get {
                return ResourceManager.GetString("Search_TextReturn", resourceCulture);
            }
        }
        
        public static string Search_TimedOut {
            get {
                return ResourceManager.GetString("Search_TimedOut", resourceCulture);
            }
        }
        
        public static string Search_UnlinkFromReport {
            get {
                return ResourceManager.GetString("Search_UnlinkFromReport", resourceCulture);
            }
        }
        
        public static string Search_UseBarcodeDetails {
            get {
                return ResourceManager.GetString("Search_UseBarcodeDetails", resourceCulture);
            }
        }
        
        public static string Search_UseOrganization {
            get {
                return ResourceManager.GetString("Search_UseOrganization", resourceCulture);
            }
        }
        
        public static string Search_UsePerson {
            get {
                return ResourceManager.GetString("Search_UsePerson", resourceCulture);
            }
        }
        
        public static string Search_UseProperty {
            get {
                return ResourceManager.GetString("Search_UseProperty", resourceCulture);
            }
        }
        
        public static string Search_UseVehicle {
            get {
                return ResourceManager.GetString("Search_UseVehicle", resourceCulture);
            }
        }
        
        public static string Search_VehicleBtn {
            get {
                return ResourceManager.GetString("Search_VehicleBtn", resourceCulture);
            }
        }
        
        public static string Search_VehicleDocument {
            get {
                return ResourceManager.GetString("Search_VehicleDocument", resourceCulture);
            }
        }
        
        public static string Search_VideoNotSupported {
            get {
                return ResourceManager.GetString("Search_VideoNotSupported", resourceCulture);
            }
        }
        
        public static string Search_ViewResponse {
            get {
                return ResourceManager.GetString("Search_ViewResponse", resourceCulture);
            }
        }
        
        public static string Search_ViewResult {
            get {
                return ResourceManager.GetString("Search_ViewResult", resourceCulture);
            }
        }
        
        public static string Search_ViewTextResponse {
            get {
                return ResourceManager.GetString("Search_ViewTextResponse", resourceCulture);
            }
        }
        
        public static string Search_VIN {
            get {
                return ResourceManager.GetString("Search_VIN", resourceCulture);
            }
        }
        
        public static string SearchHistory_UnexpectedError {
            get {
                return ResourceManager.GetString("SearchHistory_UnexpectedError", resourceCulture);
            }
        }
    }
}
