namespace Pelravel.Responder.App.ViewModels.Global.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public partial class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Pelravel.Responder.App.ViewModels.Global.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Agency.
        /// </summary>
        public static string App_AboutAgency {
            get {
                return ResourceManager.GetString("App_AboutAgency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Agency Details.
        /// </summary>
        public static string App_AboutAgencyDetailsHeader {
            get {
                return ResourceManager.GetString("App_AboutAgencyDetailsHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Agency Liveness.
        /// </summary>
        public static string App_AboutAgencyLiveness {
            get {
                return ResourceManager.GetString("App_AboutAgencyLiveness", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Agency Name.
        /// </summary>
        public static string App_AboutAgencyName {
            get {
                return ResourceManager.GetString("App_AboutAgencyName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Agency Type.
        /// </summary>
        public static string App_AboutAgencyType {
            get {
                return ResourceManager.GetString("App_AboutAgencyType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Application Details.
        /// </summary>
        public static string App_AboutApplicationDetailsHeader {
            get {
                return ResourceManager.GetString("App_AboutApplicationDetailsHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Version {0} ({1}).
        /// </summary>
        public static string App_AboutApplicationVersionDisplayFormat {
            get {
                return ResourceManager.GetString("App_AboutApplicationVersionDisplayFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;todo: app name&gt;.
        /// </summary>
        public static string App_AboutAppName {
            get {
                return ResourceManager.GetString("App_AboutAppName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Build Date.
        /// </summary>
        public static string App_AboutBuildDate {
            get {
                return ResourceManager.GetString("App_AboutBuildDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check for Update.
        /// </summary>
        public static string App_AboutCheckForUpdateBtn {
            get {
                return ResourceManager.GetString("App_AboutCheckForUpdateBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email Support Team.
        /// </summary>
        public static string App_AboutComposeEmail {
            get {
                return ResourceManager.GetString("App_AboutComposeEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configuration Details.
        /// </summary>
        public static string App_AboutConfigurationDetailsHeader {
            get {
                return ResourceManager.GetString("App_AboutConfigurationDetailsHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy Information to clipboard.
        /// </summary>
        public static string App_AboutCopyInformation {
            get {
                return ResourceManager.GetString("App_AboutCopyInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copyright.
        /// </summary>
        public static string App_AboutCopyright {
            get {
                return ResourceManager.GetString("App_AboutCopyright", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Country.
        /// </summary>
        public static string App_AboutCountry {
            get {
                return ResourceManager.GetString("App_AboutCountry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Current Culture.
        /// </summary>
        public static string App_AboutCurrentCulture {
            get {
                return ResourceManager.GetString("App_AboutCurrentCulture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Customer.
        /// </summary>
        public static string App_AboutCustomer {
            get {
                return ResourceManager.GetString("App_AboutCustomer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable Demo Tools.
        /// </summary>
        public static string App_AboutDemoTools {
            get {
                return ResourceManager.GetString("App_AboutDemoTools", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device Details.
        /// </summary>
        public static string App_AboutDeviceDetailsHeader {
            get {
                return ResourceManager.GetString("App_AboutDeviceDetailsHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device ID.
        /// </summary>
        public static string App_AboutDeviceId {
            get {
                return ResourceManager.GetString("App_AboutDeviceId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable Developer Tools.
        /// </summary>
        public static string App_AboutDevTools {
            get {
                return ResourceManager.GetString("App_AboutDevTools", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Errors.
        /// </summary>
        public static string App_AboutDistributionErrors {
            get {
                return ResourceManager.GetString("App_AboutDistributionErrors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pending.
        /// </summary>
        public static string App_AboutDistributionPending {
            get {
                return ResourceManager.GetString("App_AboutDistributionPending", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Distribution Status.
        /// </summary>
        public static string App_AboutDistributionStatus {
            get {
                return ResourceManager.GetString("App_AboutDistributionStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Runtime Version.
        /// </summary>
        public static string App_AboutDotnetRuntimVersion {
            get {
                return ResourceManager.GetString("App_AboutDotnetRuntimVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enabled Features.
        /// </summary>
        public static string App_AboutEnabledFeatures {
            get {
                return ResourceManager.GetString("App_AboutEnabledFeatures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Environment Details.
        /// </summary>
        public static string App_AboutEnviroment {
            get {
                return ResourceManager.GetString("App_AboutEnviroment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to EULA.
        /// </summary>
        public static string App_AboutEULA {
            get {
                return ResourceManager.GetString("App_AboutEULA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable Experimental Features.
        /// </summary>
        public static string App_AboutExperimental {
            get {
                return ResourceManager.GetString("App_AboutExperimental", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Full Name.
        /// </summary>
        public static string App_AboutFullName {
            get {
                return ResourceManager.GetString("App_AboutFullName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Information.
        /// </summary>
        public static string App_AboutInformationTitle {
            get {
                return ResourceManager.GetString("App_AboutInformationTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Install ID.
        /// </summary>
        public static string App_AboutInstallId {
            get {
                return ResourceManager.GetString("App_AboutInstallId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Refresh.
        /// </summary>
        public static string App_AboutLocationAccessRefresh {
            get {
                return ResourceManager.GetString("App_AboutLocationAccessRefresh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Location Services.
        /// </summary>
        public static string App_AboutLocationServices {
            get {
                return ResourceManager.GetString("App_AboutLocationServices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to About.
        /// </summary>
        public static string App_AboutMenuItem {
            get {
                return ResourceManager.GetString("App_AboutMenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to More Technical Details.
        /// </summary>
        public static string App_AboutMoreDetailsTitle {
            get {
                return ResourceManager.GetString("App_AboutMoreDetailsTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No package.
        /// </summary>
        public static string App_AboutNoPackage {
            get {
                return ResourceManager.GetString("App_AboutNoPackage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No user.
        /// </summary>
        public static string App_AboutNoUser {
            get {
                return ResourceManager.GetString("App_AboutNoUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Location Settings.
        /// </summary>
        public static string App_AboutOpenLocationSettings {
            get {
                return ResourceManager.GetString("App_AboutOpenLocationSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} {1}.
        /// </summary>
        public static string App_AboutOsNameVersion {
            get {
                return ResourceManager.GetString("App_AboutOsNameVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Package Features.
        /// </summary>
        public static string App_AboutPackageFeatures {
            get {
                return ResourceManager.GetString("App_AboutPackageFeatures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Package Name.
        /// </summary>
        public static string App_AboutPackageName {
            get {
                return ResourceManager.GetString("App_AboutPackageName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Packaging Context.
        /// </summary>
        public static string App_AboutPackageProperties {
            get {
                return ResourceManager.GetString("App_AboutPackageProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Package Version.
        /// </summary>
        public static string App_AboutPackageVersion {
            get {
                return ResourceManager.GetString("App_AboutPackageVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Platform.
        /// </summary>
        public static string App_AboutPlatformName {
            get {
                return ResourceManager.GetString("App_AboutPlatformName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Primary Usage.
        /// </summary>
        public static string App_AboutPrimaryUsage {
            get {
                return ResourceManager.GetString("App_AboutPrimaryUsage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Privacy.
        /// </summary>
        public static string App_AboutPrivacyNotice {
            get {
                return ResourceManager.GetString("App_AboutPrivacyNotice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Release Channel.
        /// </summary>
        public static string App_AboutReleaseChannel {
            get {
                return ResourceManager.GetString("App_AboutReleaseChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to More Details.
        /// </summary>
        public static string App_AboutSeeMoreDetails {
            get {
                return ResourceManager.GetString("App_AboutSeeMoreDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specification Version {0} ({1}).
        /// </summary>
        public static string App_AboutSpecVersionDisplayFormat {
            get {
                return ResourceManager.GetString("App_AboutSpecVersionDisplayFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to State.
        /// </summary>
        public static string App_AboutState {
            get {
                return ResourceManager.GetString("App_AboutState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Storage Location.
        /// </summary>
        public static string App_AboutStorageLocation {
            get {
                return ResourceManager.GetString("App_AboutStorageLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sub-System.
        /// </summary>
        public static string App_AboutSub {
            get {
                return ResourceManager.GetString("App_AboutSub", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email.
        /// </summary>
        public static string App_AboutSupportEmail {
            get {
                return ResourceManager.GetString("App_AboutSupportEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Support Email.
        /// </summary>
        public static string App_AboutSupportEmailHeader {
            get {
                return ResourceManager.GetString("App_AboutSupportEmailHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Support.
        /// </summary>
        public static string App_AboutSupportHeader {
            get {
                return ResourceManager.GetString("App_AboutSupportHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy Support Information to Clipboard.
        /// </summary>
        public static string App_AboutSupportHint {
            get {
                return ResourceManager.GetString("App_AboutSupportHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Telephone.
        /// </summary>
        public static string App_AboutSupportTelephone {
            get {
                return ResourceManager.GetString("App_AboutSupportTelephone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Support Telephone.
        /// </summary>
        public static string App_AboutSupportTelephoneHeader {
            get {
                return ResourceManager.GetString("App_AboutSupportTelephoneHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy support information to clipboard.
        /// </summary>
        public static string App_AboutSupportTooltip {
            get {
                return ResourceManager.GetString("App_AboutSupportTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Third-Party Software Licenses.
        /// </summary>
        public static string App_AboutThirdPartyLicenses {
            get {
                return ResourceManager.GetString("App_AboutThirdPartyLicenses", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to About.
        /// </summary>
        public static string App_AboutTitle {
            get {
                return ResourceManager.GetString("App_AboutTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update Uri.
        /// </summary>
        public static string App_AboutUpdateAppInstallerUri {
            get {
                return ResourceManager.GetString("App_AboutUpdateAppInstallerUri", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update Available.
        /// </summary>
        public static string App_AboutUpdateAvailable {
            get {
                return ResourceManager.GetString("App_AboutUpdateAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update.
        /// </summary>
        public static string App_AboutUpdateBtn {
            get {
                return ResourceManager.GetString("App_AboutUpdateBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check Failed.
        /// </summary>
        public static string App_AboutUpdateCheckError {
            get {
                return ResourceManager.GetString("App_AboutUpdateCheckError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Checking.....
        /// </summary>
        public static string App_AboutUpdateChecking {
            get {
                return ResourceManager.GetString("App_AboutUpdateChecking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Offline.
        /// </summary>
        public static string App_AboutUpdateCheckOffline {
            get {
                return ResourceManager.GetString("App_AboutUpdateCheckOffline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last check.
        /// </summary>
        public static string App_AboutUpdateCheckTime {
            get {
                return ResourceManager.GetString("App_AboutUpdateCheckTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Updates.
        /// </summary>
        public static string App_AboutUpdates {
            get {
                return ResourceManager.GetString("App_AboutUpdates", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update Status.
        /// </summary>
        public static string App_AboutUpdateStatus {
            get {
                return ResourceManager.GetString("App_AboutUpdateStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Up to Date.
        /// </summary>
        public static string App_AboutUpdateUnavailable {
            get {
                return ResourceManager.GetString("App_AboutUpdateUnavailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User Details.
        /// </summary>
        public static string App_AboutUserDetailsHeader {
            get {
                return ResourceManager.GetString("App_AboutUserDetailsHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email.
        /// </summary>
        public static string App_AboutUserEmail {
            get {
                return ResourceManager.GetString("App_AboutUserEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User ID.
        /// </summary>
        public static string App_AboutUserId {
            get {
                return ResourceManager.GetString("App_AboutUserId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Version.
        /// </summary>
        public static string App_AboutVersion {
            get {
                return ResourceManager.GetString("App_AboutVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Log in.
        /// </summary>
        public static string App_AuthBtn {
            get {
                return ResourceManager.GetString("App_AuthBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Authentication Error.
        /// </summary>
        public static string App_AuthError {
            get {
                return ResourceManager.GetString("App_AuthError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Awaiting Authentication.
        /// </summary>
        public static string App_AwaitingAuthentication {
            get {
                return ResourceManager.GetString("App_AwaitingAuthentication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CAD Shortcuts.
        /// </summary>
        public static string App_CadShortcuts {
            get {
                return ResourceManager.GetString("App_CadShortcuts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CAD Type:.
        /// </summary>
        public static string App_CadTypeLabel {
            get {
                return ResourceManager.GetString("App_CadTypeLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Call Distribution Liveness.
        /// </summary>
        public static string App_CallDistributionLiveness {
            get {
                return ResourceManager.GetString("App_CallDistributionLiveness", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change NMEA Port: .
        /// </summary>
        public static string App_ChangeNmeaPortLabel {
            get {
                return ResourceManager.GetString("App_ChangeNmeaPortLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change NMEA Port.
        /// </summary>
        public static string App_ChangeNmeaPortTitle {
            get {
                return ResourceManager.GetString("App_ChangeNmeaPortTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable Connection.
        /// </summary>
        public static string App_ConnectionEnabledMenuItem {
            get {
                return ResourceManager.GetString("App_ConnectionEnabledMenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CREATE.
        /// </summary>
        public static string App_Create {
            get {
                return ResourceManager.GetString("App_Create", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create New.
        /// </summary>
        public static string App_CreateNew {
            get {
                return ResourceManager.GetString("App_CreateNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create a New Call Creation Record.
        /// </summary>
        public static string App_CreateTooltip {
            get {
                return ResourceManager.GetString("App_CreateTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Demo.
        /// </summary>
        public static string App_DemoMenu {
            get {
                return ResourceManager.GetString("App_DemoMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Simulate Route.
        /// </summary>
        public static string App_DemoRouteSim {
            get {
                return ResourceManager.GetString("App_DemoRouteSim", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Developer Tools.
        /// </summary>
        public static string App_DevToolsMenuItem {
            get {
                return ResourceManager.GetString("App_DevToolsMenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display Shortcuts.
        /// </summary>
        public static string App_DisplayShortcuts {
            get {
                return ResourceManager.GetString("App_DisplayShortcuts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Editing Shortcuts.
        /// </summary>
        public static string App_EditingShortcuts {
            get {
                return ResourceManager.GetString("App_EditingShortcuts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exception.
        /// </summary>
        public static string App_ExceptionTitle {
            get {
                return ResourceManager.GetString("App_ExceptionTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to open location settings.
        /// </summary>
        public static string App_FailedLocationSettingsOpen {
            get {
                return ResourceManager.GetString("App_FailedLocationSettingsOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalidate Access Token.
        /// </summary>
        public static string App_InvalidateAccessTokenMenuItem {
            get {
                return ResourceManager.GetString("App_InvalidateAccessTokenMenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalidate Tokens.
        /// </summary>
        public static string App_InvalidateTokensMenuItem {
            get {
                return ResourceManager.GetString("App_InvalidateTokensMenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NMEA Port: {0}.
        /// </summary>
        public static string App_LocationNmeaPort {
            get {
                return ResourceManager.GetString("App_LocationNmeaPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last Received NMEA Data:.
        /// </summary>
        public static string App_LocationNmeaReceivedData {
            get {
                return ResourceManager.GetString("App_LocationNmeaReceivedData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Location Source: {0}.
        /// </summary>
        public static string App_LocationSource {
            get {
                return ResourceManager.GetString("App_LocationSource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Logging Out.
        /// </summary>
        public static string App_LoggingOut {
            get {
                return ResourceManager.GetString("App_LoggingOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Log Out.
        /// </summary>
        public static string App_LogoutMenuItem {
            get {
                return ResourceManager.GetString("App_LogoutMenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Media Shortcuts.
        /// </summary>
        public static string App_MediaShortcuts {
            get {
                return ResourceManager.GetString("App_MediaShortcuts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to End.
        /// </summary>
        public static string App_MoveEnd {
            get {
                return ResourceManager.GetString("App_MoveEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Move to Next Paragraph.
        /// </summary>
        public static string App_MoveNextParagraph {
            get {
                return ResourceManager.GetString("App_MoveNextParagraph", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Move to Previous Paragraph.
        /// </summary>
        public static string App_MovePreviousParagraph {
            get {
                return ResourceManager.GetString("App_MovePreviousParagraph", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Top.
        /// </summary>
        public static string App_MoveTop {
            get {
                return ResourceManager.GetString("App_MoveTop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mute Notification Sound.
        /// </summary>
        public static string App_MuteNotificationSound {
            get {
                return ResourceManager.GetString("App_MuteNotificationSound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Location.
        /// </summary>
        public static string App_NavBarLocationMenuItem {
            get {
                return ResourceManager.GetString("App_NavBarLocationMenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Left (Fixed).
        /// </summary>
        public static string App_NavBarPositionLeftMenuItem {
            get {
                return ResourceManager.GetString("App_NavBarPositionLeftMenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Right (Toolbar).
        /// </summary>
        public static string App_NavBarPositionRightMenuItem {
            get {
                return ResourceManager.GetString("App_NavBarPositionRightMenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Top.
        /// </summary>
        public static string App_NavBarPositionTopMenuItem {
            get {
                return ResourceManager.GetString("App_NavBarPositionTopMenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connected.
        /// </summary>
        public static string App_NetworkStatusConnected {
            get {
                return ResourceManager.GetString("App_NetworkStatusConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Network Status.
        /// </summary>
        public static string App_NetworkStatusTitle {
            get {
                return ResourceManager.GetString("App_NetworkStatusTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Next Item.
        /// </summary>
        public static string App_NextItem {
            get {
                return ResourceManager.GetString("App_NextItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No optional features available.
        /// </summary>
        public static string App_NoFeaturesEnabled {
            get {
                return ResourceManager.GetString("App_NoFeaturesEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Media.
        /// </summary>
        public static string App_NoMedia {
            get {
                return ResourceManager.GetString("App_NoMedia", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        public static string App_OkBtn {
            get {
                return ResourceManager.GetString("App_OkBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Fake Manager Web Page.
        /// </summary>
        public static string App_OpenFakeManagerWebPageItem {
            get {
                return ResourceManager.GetString("App_OpenFakeManagerWebPageItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Shortcut Help Dialog.
        /// </summary>
        public static string App_OpenShortcutHelpDialog {
            get {
                return ResourceManager.GetString("App_OpenShortcutHelpDialog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pending Upload.
        /// </summary>
        public static string App_PendingUploadDescription {
            get {
                return ResourceManager.GetString("App_PendingUploadDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pending Upload.
        /// </summary>
        public static string App_PendingUploadTitle {
            get {
                return ResourceManager.GetString("App_PendingUploadTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Previous Item.
        /// </summary>
        public static string App_PreviousItem {
            get {
                return ResourceManager.GetString("App_PreviousItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Printer Preferences.
        /// </summary>
        public static string App_PrinterPreferenceMenuItem {
            get {
                return ResourceManager.GetString("App_PrinterPreferenceMenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to print document.
        /// </summary>
        public static string App_PrintFailure {
            get {
                return ResourceManager.GetString("App_PrintFailure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset Zoom.
        /// </summary>
        public static string App_ResetZoom {
            get {
                return ResourceManager.GetString("App_ResetZoom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rich Text Formatting.
        /// </summary>
        public static string App_RichTextShortcuts {
            get {
                return ResourceManager.GetString("App_RichTextShortcuts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scaling.
        /// </summary>
        public static string App_ScalingMenuItem {
            get {
                return ResourceManager.GetString("App_ScalingMenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the last data item.
        /// </summary>
        public static string App_ShortcutEndDesc {
            get {
                return ResourceManager.GetString("App_ShortcutEndDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shortcut Help.
        /// </summary>
        public static string App_ShortcutHelpDialogTitle {
            get {
                return ResourceManager.GetString("App_ShortcutHelpDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shortcut Help.
        /// </summary>
        public static string App_ShortcutHelpMenuItem {
            get {
                return ResourceManager.GetString("App_ShortcutHelpMenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the first data item.
        /// </summary>
        public static string App_ShortcutHomeDesc {
            get {
                return ResourceManager.GetString("App_ShortcutHomeDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Log out of the application.
        /// </summary>
        public static string App_ShortcutLogout {
            get {
                return ResourceManager.GetString("App_ShortcutLogout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Core Navigation.
        /// </summary>
        public static string App_ShortcutsCoreNavigation {
            get {
                return ResourceManager.GetString("App_ShortcutsCoreNavigation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select All.
        /// </summary>
        public static string App_ShortcutSelectAll {
            get {
                return ResourceManager.GetString("App_ShortcutSelectAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Detailed Exception Info.
        /// </summary>
        public static string App_ShowUnexpectedException {
            get {
                return ResourceManager.GetString("App_ShowUnexpectedException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shutting down.
        /// </summary>
        public static string App_Shutingdown {
            get {
                return ResourceManager.GetString("App_Shutingdown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please paste this information into your email:
        ///
        ///{0}
        ///.
        /// </summary>
        public static string App_SupportEmailBody {
            get {
                return ResourceManager.GetString("App_SupportEmailBody", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Feedback: PELRAVEL Responder Application.
        /// </summary>
        public static string App_SupportEmailSubject {
            get {
                return ResourceManager.GetString("App_SupportEmailSubject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Switch Agency.
        /// </summary>
        public static string App_SwitchAgency {
            get {
                return ResourceManager.GetString("App_SwitchAgency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Switch Anyway.
        /// </summary>
        public static string App_SwitchAgencyAnyway {
            get {
                return ResourceManager.GetString("App_SwitchAgencyAnyway", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error switching agency. Retry?.
        /// </summary>
        public static string App_SwitchAgencyFailure {
            get {
                return ResourceManager.GetString("App_SwitchAgencyFailure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout Session.
        /// </summary>
        public static string App_TimeoutSessionMenuItem {
            get {
                return ResourceManager.GetString("App_TimeoutSessionMenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Toggle Dark.
        /// </summary>
        public static string App_ToggleDarkMenuItem {
            get {
                return ResourceManager.GetString("App_ToggleDarkMenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Toggle Light.
        /// </summary>
        public static string App_ToggleLightMenuItem {
            get {
                return ResourceManager.GetString("App_ToggleLightMenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An unexpected exception occurred.
        /// </summary>
        public static string App_UnexpectedExceptionMessage {
            get {
                return ResourceManager.GetString("App_UnexpectedExceptionMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update Available.
        /// </summary>
        public static string App_UpdateAvailable {
            get {
                return ResourceManager.GetString("App_UpdateAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Later.
        /// </summary>
        public static string App_UpdateLater {
            get {
                return ResourceManager.GetString("App_UpdateLater", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update.
        /// </summary>
        public static string App_UpdateNow {
            get {
                return ResourceManager.GetString("App_UpdateNow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Updating, please wait ...
        /// </summary>
        public static string App_UpdateProgress {
            get {
                return ResourceManager.GetString("App_UpdateProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PELRAVEL Responder has identified updates on the server.
        ///
        ///Install updates for PELRAVEL Responder?.
        /// </summary>
        public static string App_UpdatePromptContent {
            get {
                return ResourceManager.GetString("App_UpdatePromptContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update Available.
        /// </summary>
        public static string App_UpdatePromptTitle {
            get {
                return ResourceManager.GetString("App_UpdatePromptTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zoom In.
        /// </summary>
        public static string App_ZoomIn {
            get {
                return ResourceManager.GetString("App_ZoomIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zoom Out.
        /// </summary>
        public static string App_ZoomOut {
            get {
                return ResourceManager.GetString("App_ZoomOut", resourceCulture);
            }
        }
    }
}
