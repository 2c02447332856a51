namespace Pelravel.Responder.App.ViewModels.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Pelravel.Responder.App.ViewModels.Properties.Resources", typeof(Resources).Assembly);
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
        
        public static string App_AboutAgency {
            get {
                return ResourceManager.GetString("App_AboutAgency", resourceCulture);
            }
        }
        
        public static string App_AboutAgencyDetailsHeader {
            get {
                return ResourceManager.GetString("App_AboutAgencyDetailsHeader", resourceCulture);
            }
        }
        
        public static string App_AboutAgencyLiveness {
            get {
                return ResourceManager.GetString("App_AboutAgencyLiveness", resourceCulture);
            }
        }
        
        public static string App_AboutAgencyName {
            get {
                return ResourceManager.GetString("App_AboutAgencyName", resourceCulture);
            }
        }
        
        public static string App_AboutAgencyType {
            get {
                return ResourceManager.GetString("App_AboutAgencyType", resourceCulture);
            }
        }
        
        public static string App_AboutApplicationDetailsHeader {
            get {
                return ResourceManager.GetString("App_AboutApplicationDetailsHeader", resourceCulture);
            }
        }
        
        public static string App_AboutApplicationVersionDisplayFormat {
            get {
                return ResourceManager.GetString("App_AboutApplicationVersionDisplayFormat", resourceCulture);
            }
        }
        
        public static string App_AboutAppName {
            get {
                return ResourceManager.GetString("App_AboutAppName", resourceCulture);
            }
        }
        
        public static string App_AboutBuildDate {
            get {
                return ResourceManager.GetString("App_AboutBuildDate", resourceCulture);
            }
        }
        
        public static string App_AboutCheckForUpdateBtn {
            get {
                return ResourceManager.GetString("App_AboutCheckForUpdateBtn", resourceCulture);
            }
        }
        
        public static string App_AboutConfigurationDetailsHeader {
            get {
                return ResourceManager.GetString("App_AboutConfigurationDetailsHeader", resourceCulture);
            }
        }
        
        public static string App_AboutCopyInformation {
            get {
                return ResourceManager.GetString("App_AboutCopyInformation", resourceCulture);
            }
        }
        
        public static string App_AboutCopyright {
            get {
                return ResourceManager.GetString("App_AboutCopyright", resourceCulture);
            }
        }
        
        public static string App_AboutCountry {
            get {
                return ResourceManager.GetString("App_AboutCountry", resourceCulture);
            }
        }
        
        public static string App_AboutCurrentCulture {
            get {
                return ResourceManager.GetString("App_AboutCurrentCulture", resourceCulture);
            }
        }
        
        public static string App_AboutCustomer {
            get {
                return ResourceManager.GetString("App_AboutCustomer", resourceCulture);
            }
        }
        
        public static string App_AboutDemoTools {
            get {
                return ResourceManager.GetString("App_AboutDemoTools", resourceCulture);
            }
        }
        
        public static string App_AboutDeviceDetailsHeader {
            get {
                return ResourceManager.GetString("App_AboutDeviceDetailsHeader", resourceCulture);
            }
        }
        
        public static string App_AboutDeviceId {
            get {
                return ResourceManager.GetString("App_AboutDeviceId", resourceCulture);
            }
        }
        
        public static string App_AboutDevTools {
            get {
                return ResourceManager.GetString("App_AboutDevTools", resourceCulture);
            }
        }
        
        public static string App_AboutEnabledFeatures {
            get {
                return ResourceManager.GetString("App_AboutEnabledFeatures", resourceCulture);
            }
        }
        
        public static string App_AboutEnviroment {
            get {
                return ResourceManager.GetString("App_AboutEnviroment", resourceCulture);
            }
        }
        
        public static string App_AboutEULA {
            get {
                return ResourceManager.GetString("App_AboutEULA", resourceCulture);
            }
        }
        
        public static string App_AboutExperimental {
            get {
                return ResourceManager.GetString("App_AboutExperimental", resourceCulture);
            }
        }
        
        public static string App_AboutFullName {
            get {
                return ResourceManager.GetString("App_AboutFullName", resourceCulture);
            }
        }
        
        public static string App_AboutInformationTitle {
            get {
                return ResourceManager.GetString("App_AboutInformationTitle", resourceCulture);
            }
        }
        
        public static string App_AboutInstallId {
            get {
                return ResourceManager.GetString("App_AboutInstallId", resourceCulture);
            }
        }
        
        public static string App_AboutLocationAccessRefresh {
            get {
                return ResourceManager.GetString("App_AboutLocationAccessRefresh", resourceCulture);
            }
        }
        
        public static string App_AboutLocationServices {
            get {
                return ResourceManager.GetString("App_AboutLocationServices", resourceCulture);
            }
        }
        
        public static string App_AboutMenuItem {
            get {
                return ResourceManager.GetString("App_AboutMenuItem", resourceCulture);
            }
        }
        
        public static string App_AboutMoreDetailsTitle {
            get {
                return ResourceManager.GetString("App_AboutMoreDetailsTitle", resourceCulture);
            }
        }
        
        public static string App_AboutNoPackage {
            get {
                return ResourceManager.GetString("App_AboutNoPackage", resourceCulture);
            }
        }
        
        public static string App_AboutNoUser {
            get {
                return ResourceManager.GetString("App_AboutNoUser", resourceCulture);
            }
        }
        
        public static string App_AboutOpenLocationSettings {
            get {
                return ResourceManager.GetString("App_AboutOpenLocationSettings", resourceCulture);
            }
        }
        
        public static string App_AboutOsNameVersion {
            get {
                return ResourceManager.GetString("App_AboutOsNameVersion", resourceCulture);
            }
        }
        
        public static string App_AboutPackageFeatures {
            get {
                return ResourceManager.GetString("App_AboutPackageFeatures", resourceCulture);
            }
        }
        
        public static string App_AboutPackageName {
            get {
                return ResourceManager.GetString("App_AboutPackageName", resourceCulture);
            }
        }
        
        public static string App_AboutPackageProperties {
            get {
                return ResourceManager.GetString("App_AboutPackageProperties", resourceCulture);
            }
        }
        
        public static string App_AboutPackageVersion {
            get {
                return ResourceManager.GetString("App_AboutPackageVersion", resourceCulture);
            }
        }
        
        public static string App_AboutPlatformName {
            get {
                return ResourceManager.GetString("App_AboutPlatformName", resourceCulture);
            }
        }
        
        public static string App_AboutPrimaryUsage {
            get {
                return ResourceManager.GetString("App_AboutPrimaryUsage", resourceCulture);
            }
        }
        
        public static string App_AboutPrivacyNotice {
            get {
                return ResourceManager.GetString("App_AboutPrivacyNotice", resourceCulture);
            }
        }
        
        public static string App_AboutReleaseChannel {
            get {
                return ResourceManager.GetString("App_AboutReleaseChannel", resourceCulture);
            }
        }
        
        public static string App_AboutSeeMoreDetails {
            get {
                return ResourceManager.GetString("App_AboutSeeMoreDetails", resourceCulture);
            }
        }
        
        public static string App_AboutSpecVersionDisplayFormat {
            get {
                return ResourceManager.GetString("App_AboutSpecVersionDisplayFormat", resourceCulture);
            }
        }
        
        public static string App_AboutState {
            get {
                return ResourceManager.GetString("App_AboutState", resourceCulture);
            }
        }
        
        public static string App_AboutStorageLocation {
            get {
                return ResourceManager.GetString("App_AboutStorageLocation", resourceCulture);
            }
        }
        
        public static string App_AboutSub {
            get {
                return ResourceManager.GetString("App_AboutSub", resourceCulture);
            }
        }
        
        public static string App_AboutSupportEmail {
            get {
                return ResourceManager.GetString("App_AboutSupportEmail", resourceCulture);
            }
        }
        
        public static string App_AboutSupportEmailHeader {
            get {
                return ResourceManager.GetString("App_AboutSupportEmailHeader", resourceCulture);
            }
        }
        
        public static string App_AboutSupportHeader {
            get {
                return ResourceManager.GetString("App_AboutSupportHeader", resourceCulture);
            }
        }
        
        public static string App_AboutSupportHint {
            get {
                return ResourceManager.GetString("App_AboutSupportHint", resourceCulture);
            }
        }
        
        public static string App_AboutSupportTelephone {
            get {
                return ResourceManager.GetString("App_AboutSupportTelephone", resourceCulture);
            }
        }
        
        public static string App_AboutSupportTelephoneHeader {
            get {
                return ResourceManager.GetString("App_AboutSupportTelephoneHeader", resourceCulture);
            }
        }
        
        public static string App_AboutSupportTooltip {
            get {
                return ResourceManager.GetString("App_AboutSupportTooltip", resourceCulture);
            }
        }
        
        public static string App_AboutThirdPartyLicenses {
            get {
                return ResourceManager.GetString("App_AboutThirdPartyLicenses", resourceCulture);
            }
        }
        
        public static string App_AboutTitle {
            get {
                return ResourceManager.GetString("App_AboutTitle", resourceCulture);
            }
        }
        
        public static string App_AboutUpdateAppInstallerUri {
            get {
                return ResourceManager.GetString("App_AboutUpdateAppInstallerUri", resourceCulture);
            }
        }
        
        public static string App_AboutUpdateAvailable {
            get {
                return ResourceManager.GetString("App_AboutUpdateAvailable", resourceCulture);
            }
        }
        
        public static string App_AboutUpdateBtn {
            get {
                return ResourceManager.GetString("App_AboutUpdateBtn", resourceCulture);
            }
        }
        
        public static string App_AboutUpdateCheckError {
            get {
                return ResourceManager.GetString("App_AboutUpdateCheckError", resourceCulture);
            }
        }
        
        public static string App_AboutUpdateChecking {
            get {
                return ResourceManager.GetString("App_AboutUpdateChecking", resourceCulture);
            }
        }
        
        public static string App_AboutUpdateCheckOffline {
            get {
                return ResourceManager.GetString("App_AboutUpdateCheckOffline", resourceCulture);
            }
        }
        
        public static string App_AboutUpdateCheckTime {
            get {
                return ResourceManager.GetString("App_AboutUpdateCheckTime", resourceCulture);
            }
        }
        
        public static string App_AboutUpdates {
            get {
                return ResourceManager.GetString("App_AboutUpdates", resourceCulture);
            }
        }
        
        public static string App_AboutUpdateStatus {
            get {
                return ResourceManager.GetString("App_AboutUpdateStatus", resourceCulture);
            }
        }
        
        public static string App_AboutUpdateUnavailable {
            get {
                return ResourceManager.GetString("App_AboutUpdateUnavailable", resourceCulture);
            }
        }
        
        public static string App_AboutUserDetailsHeader {
            get {
                return ResourceManager.GetString("App_AboutUserDetailsHeader", resourceCulture);
            }
        }
        
        public static string App_AboutUserEmail {
            get {
                return ResourceManager.GetString("App_AboutUserEmail", resourceCulture);
            }
        }
        
        public static string App_AboutUserId {
            get {
                return ResourceManager.GetString("App_AboutUserId", resourceCulture);
            }
        }
        
        public static string App_AboutVersion {
            get {
                return ResourceManager.GetString("App_AboutVersion", resourceCulture);
            }
        }
        
        public static string App_AuthBtn {
            get {
                return ResourceManager.GetString("App_AuthBtn", resourceCulture);
            }
        }
        
        public static string App_AuthError {
            get {
                return ResourceManager.GetString("App_AuthError", resourceCulture);
            }
        }
        
        public static string App_AwaitingAuthentication {
            get {
                return ResourceManager.GetString("App_AwaitingAuthentication", resourceCulture);
            }
        }
        
        public static string App_CadShortcuts {
            get {
                return ResourceManager.GetString("App_CadShortcuts", resourceCulture);
            }
        }
        
        public static string App_CadTypeLabel {
            get {
                return ResourceManager.GetString("App_CadTypeLabel", resourceCulture);
            }
        }
        
        public static string App_CallDistributionLiveness {
            get {
                return ResourceManager.GetString("App_CallDistributionLiveness", resourceCulture);
            }
        }
        
        public static string App_ChangeNmeaPortLabel {
            get {
                return ResourceManager.GetString("App_ChangeNmeaPortLabel", resourceCulture);
            }
        }
        
        public static string App_ChangeNmeaPortTitle {
            get {
                return ResourceManager.GetString("App_ChangeNmeaPortTitle", resourceCulture);
            }
        }
        
        public static string App_Create {
            get {
                return ResourceManager.GetString("App_Create", resourceCulture);
            }
        }
        
        public static string App_CreateNew {
            get {
                return ResourceManager.GetString("App_CreateNew", resourceCulture);
            }
        }
        
        public static string App_CreateTooltip {
            get {
                return ResourceManager.GetString("App_CreateTooltip", resourceCulture);
            }
        }
        
        public static string App_DemoMenu {
            get {
                return ResourceManager.GetString("App_DemoMenu", resourceCulture);
            }
        }
        
        public static string App_DemoRouteSim {
            get {
                return ResourceManager.GetString("App_DemoRouteSim", resourceCulture);
            }
        }
        
        public static string App_DevToolsMenuItem {
            get {
                return ResourceManager.GetString("App_DevToolsMenuItem", resourceCulture);
            }
        }
        
        public static string App_DisplayShortcuts {
            get {
                return ResourceManager.GetString("App_DisplayShortcuts", resourceCulture);
            }
        }
        
        public static string App_EditingShortcuts {
            get {
                return ResourceManager.GetString("App_EditingShortcuts", resourceCulture);
            }
        }
        
        public static string App_ExceptionTitle {
            get {
                return ResourceManager.GetString("App_ExceptionTitle", resourceCulture);
            }
        }
        
        public static string App_FailedLocationSettingsOpen {
            get {
                return ResourceManager.GetString("App_FailedLocationSettingsOpen", resourceCulture);
            }
        }
        
        public static string App_InvalidateAccessTokenMenuItem {
            get {
                return ResourceManager.GetString("App_InvalidateAccessTokenMenuItem", resourceCulture);
            }
        }
        
        public static string App_InvalidateTokensMenuItem {
            get {
                return ResourceManager.GetString("App_InvalidateTokensMenuItem", resourceCulture);
            }
        }
        
        public static string App_LocationNmeaPort {
            get {
                return ResourceManager.GetString("App_LocationNmeaPort", resourceCulture);
            }
        }
        
        public static string App_LocationNmeaReceivedData {
            get {
                return ResourceManager.GetString("App_LocationNmeaReceivedData", resourceCulture);
            }
        }
        
        public static string App_LocationSource {
            get {
                return ResourceManager.GetString("App_LocationSource", resourceCulture);
            }
        }
        
        public static string App_LoggingOut {
            get {
                return ResourceManager.GetString("App_LoggingOut", resourceCulture);
            }
        }
        
        public static string App_LogoutMenuItem {
            get {
                return ResourceManager.GetString("App_LogoutMenuItem", resourceCulture);
            }
        }
        
        public static string App_MediaShortcuts {
            get {
                return ResourceManager.GetString("App_MediaShortcuts", resourceCulture);
            }
        }
        
        public static string App_MoveEnd {
            get {
                return ResourceManager.GetString("App_MoveEnd", resourceCulture);
            }
        }
        
        public static string App_MoveNextParagraph {
            get {
                return ResourceManager.GetString("App_MoveNextParagraph", resourceCulture);
            }
        }
        
        public static string App_MovePreviousParagraph {
            get {
                return ResourceManager.GetString("App_MovePreviousParagraph", resourceCulture);
            }
        }
        
        public static string App_MoveTop {
            get {
                return ResourceManager.GetString("App_MoveTop", resourceCulture);
            }
        }
        
        public static string App_NavBarLocationMenuItem {
            get {
                return ResourceManager.GetString("App_NavBarLocationMenuItem", resourceCulture);
            }
        }
        
        public static string App_NavBarPositionLeftMenuItem {
            get {
                return ResourceManager.GetString("App_NavBarPositionLeftMenuItem", resourceCulture);
            }
        }
        
        public static string App_NavBarPositionRightMenuItem {
            get {
                return ResourceManager.GetString("App_NavBarPositionRightMenuItem", resourceCulture);
            }
        }
        
        public static string App_NavBarPositionTopMenuItem {
            get {
                return ResourceManager.GetString("App_NavBarPositionTopMenuItem", resourceCulture);
            }
        }
        
        public static string App_NetworkStatusConnected {
            get {
                return ResourceManager.GetString("App_NetworkStatusConnected", resourceCulture);
            }
        }
        
        public static string App_NetworkStatusTitle {
            get {
                return ResourceManager.GetString("App_NetworkStatusTitle", resourceCulture);
            }
        }
        
        public static string App_NextItem {
            get {
                return ResourceManager.GetString("App_NextItem", resourceCulture);
            }
        }
        
        public static string App_NoFeaturesEnabled {
            get {
                return ResourceManager.GetString("App_NoFeaturesEnabled", resourceCulture);
            }
        }
        
        public static string App_OkBtn {
            get {
                return ResourceManager.GetString("App_OkBtn", resourceCulture);
            }
        }
        
        public static string App_OpenShortcutHelpDialog {
            get {
                return ResourceManager.GetString("App_OpenShortcutHelpDialog", resourceCulture);
            }
        }
        
        public static string App_PendingUploadDescription {
            get {
                return ResourceManager.GetString("App_PendingUploadDescription", resourceCulture);
            }
        }
        
        public static string App_PendingUploadTitle {
            get {
                return ResourceManager.GetString("App_PendingUploadTitle", resourceCulture);
            }
        }
        
        public static string App_PreviousItem {
            get {
                return ResourceManager.GetString("App_PreviousItem", resourceCulture);
            }
        }
        
        public static string App_PrinterPreferenceMenuItem {
            get {
                return ResourceManager.GetString("App_PrinterPreferenceMenuItem", resourceCulture);
            }
        }
        
        public static string App_ResetZoom {
            get {
                return ResourceManager.GetString("App_ResetZoom", resourceCulture);
            }
        }
        
        public static string App_ScalingMenuItem {
            get {
                return ResourceManager.GetString("App_ScalingMenuItem", resourceCulture);
            }
        }
        
        public static string App_ShortcutEndDesc {
            get {
                return ResourceManager.GetString("App_ShortcutEndDesc", resourceCulture);
            }
        }
        
        public static string App_ShortcutHelpDialogTitle {
            get {
                return ResourceManager.GetString("App_ShortcutHelpDialogTitle", resourceCulture);
            }
        }
        
        public static string App_ShortcutHelpMenuItem {
            get {
                return ResourceManager.GetString("App_ShortcutHelpMenuItem", resourceCulture);
            }
        }
        
        public static string App_ShortcutHomeDesc {
            get {
                return ResourceManager.GetString("App_ShortcutHomeDesc", resourceCulture);
            }
        }
        
        public static string App_ShortcutLogout {
            get {
                return ResourceManager.GetString("App_ShortcutLogout", resourceCulture);
            }
        }
        
        public static string App_ShortcutsCoreNavigation {
            get {
                return ResourceManager.GetString("App_ShortcutsCoreNavigation", resourceCulture);
            }
        }
        
        public static string App_ShortcutSelectAll {
            get {
                return ResourceManager.GetString("App_ShortcutSelectAll", resourceCulture);
            }
        }
        
        public static string App_Shutingdown {
            get {
                return ResourceManager.GetString("App_Shutingdown", resourceCulture);
            }
        }
        
        public static string App_SigningOut {
            get {
                return ResourceManager.GetString("App_SigningOut", resourceCulture);
            }
        }
        
        public static string App_SignOutAnyway {
            get {
                return ResourceManager.GetString("App_SignOutAnyway", resourceCulture);
            }
        }
        
        public static string App_SignOutChangeAgencySkip {
            get {
                return ResourceManager.GetString("App_SignOutChangeAgencySkip", resourceCulture);
            }
        }
        
        public static string App_SignOutChangeAgencyTitle {
            get {
                return ResourceManager.GetString("App_SignOutChangeAgencyTitle", resourceCulture);
            }
        }
        
        public static string App_SignOutChangingAgency {
            get {
                return ResourceManager.GetString("App_SignOutChangingAgency", resourceCulture);
            }
        }
        
        public static string App_SignOutSessionExpiredMessage {
            get {
                return ResourceManager.GetString("App_SignOutSessionExpiredMessage", resourceCulture);
            }
        }
        
        public static string App_SignOutSessionExpiredTitle {
            get {
                return ResourceManager.GetString("App_SignOutSessionExpiredTitle", resourceCulture);
            }
        }
        
        public static string App_SignOutSkip {
            get {
                return ResourceManager.GetString("App_SignOutSkip", resourceCulture);
            }
        }
        
        public static string App_SignOutTitle {
            get {
                return ResourceManager.GetString("App_SignOutTitle", resourceCulture);
            }
        }
        
        public static string App_SwitchAgency {
            get {
                return ResourceManager.GetString("App_SwitchAgency", resourceCulture);
            }
        }
        
        public static string App_SwitchAgencyAnyway {
            get {
                return ResourceManager.GetString("App_SwitchAgencyAnyway", resourceCulture);
            }
        }
        
        public static string App_SwitchAgencyFailure {
            get {
                return ResourceManager.GetString("App_SwitchAgencyFailure", resourceCulture);
            }
        }
        
        public static string App_TimeoutSessionMenuItem {
            get {
                return ResourceManager.GetString("App_TimeoutSessionMenuItem", resourceCulture);
            }
        }
        
        public static string App_ToggleDarkMenuItem {
            get {
                return ResourceManager.GetString("App_ToggleDarkMenuItem", resourceCulture);
            }
        }
        
        public static string App_ToggleLightMenuItem {
            get {
                return ResourceManager.GetString("App_ToggleLightMenuItem", resourceCulture);
            }
        }
        
        public static string App_UpdateAvailable {
            get {
                return ResourceManager.GetString("App_UpdateAvailable", resourceCulture);
            }
        }
        
        public static string App_UpdateLater {
            get {
                return ResourceManager.GetString("App_UpdateLater", resourceCulture);
            }
        }
        
        public static string App_UpdateNow {
            get {
                return ResourceManager.GetString("App_UpdateNow", resourceCulture);
            }
        }
        
        public static string App_UpdateProgress {
            get {
                return ResourceManager.GetString("App_UpdateProgress", resourceCulture);
            }
        }
        
        public static string App_UpdatePromptContent {
            get {
                return ResourceManager.GetString("App_UpdatePromptContent", resourceCulture);
            }
        }
        
        public static string App_UpdatePromptTitle {
            get {
                return ResourceManager.GetString("App_UpdatePromptTitle", resourceCulture);
            }
        }
        
        public static string App_ZoomIn {
            get {
                return ResourceManager.GetString("App_ZoomIn", resourceCulture);
            }
        }
        
        public static string App_ZoomOut {
            get {
                return ResourceManager.GetString("App_ZoomOut", resourceCulture);
            }
        }
    }
}
