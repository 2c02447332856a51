/* Generated login gateway models of the v2 sign-in: the user's permissions (records, queries, CAD,
 * cameras), the map key, and the refusal with its reason. */
namespace Pelravel.Responder.Core.GatewayClients.Generated.Login
{
    #pragma warning disable // Disable all warnings

    public partial class LoginV2Response
    {
        [Newtonsoft.Json.JsonProperty("permissions", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public LoginV2Permissions Permissions { get; set; }

        [Newtonsoft.Json.JsonProperty("esriSecrets", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public LoginV2EsriToken EsriSecrets { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class LoginV2Permissions
    {
        [Newtonsoft.Json.JsonProperty("createForms", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<string> CreateForms { get; set; }

        [Newtonsoft.Json.JsonProperty("viewSealedForms", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<string> ViewSealedForms { get; set; }

        [Newtonsoft.Json.JsonProperty("amsReadPaths", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<string> AmsReadPaths { get; set; }

        [Newtonsoft.Json.JsonProperty("allowViewBOLOs", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AllowViewBOLOs { get; set; }

        [Newtonsoft.Json.JsonProperty("queries", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<QueryPermission> Queries { get; set; }

        [Newtonsoft.Json.JsonProperty("cad", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public CADPermissionsV2 Cad { get; set; }

        [Newtonsoft.Json.JsonProperty("manageCameras", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public CameraIntegrationPermissions ManageCameras { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class QueryPermission
    {
        [Newtonsoft.Json.JsonProperty("interface", Required = Newtonsoft.Json.Required.Always)]
        public string Interface { get; set; }

        [Newtonsoft.Json.JsonProperty("requestTypes", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<string> RequestTypes { get; set; }

        [Newtonsoft.Json.JsonProperty("stateAuth", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public StateAuth StateAuth { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class StateAuth
    {
        [Newtonsoft.Json.JsonProperty("authType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public StateAuthAuthType? AuthType { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum StateAuthAuthType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"NONE")]
        None = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"NAME_AND_PHONE_NUMBER")]
        NameAndPhoneNumber = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"PHONE_NUMBER")]
        PhoneNumber = 2,
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class CADPermissionsV2
    {
        [Newtonsoft.Json.JsonProperty("allowCAD", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AllowCAD { get; set; }

        [Newtonsoft.Json.JsonProperty("allowSelfInitiate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AllowSelfInitiate { get; set; }

        [Newtonsoft.Json.JsonProperty("linkQueries", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public CADPermissionsV2LinkQueries? LinkQueries { get; set; }

        [Newtonsoft.Json.JsonProperty("myAgencyAssigned", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public CADIncidentPermissions MyAgencyAssigned { get; set; }

        [Newtonsoft.Json.JsonProperty("myAgencyNotAssigned", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public CADIncidentPermissions MyAgencyNotAssigned { get; set; }

        [Newtonsoft.Json.JsonProperty("otherAgencyAssigned", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public CADIncidentPermissions OtherAgencyAssigned { get; set; }

        [Newtonsoft.Json.JsonProperty("otherAgencyNotAssigned", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public CADIncidentPermissions OtherAgencyNotAssigned { get; set; }

        [Newtonsoft.Json.JsonProperty("viewOtherAgencies", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<CADAgency> ViewOtherAgencies { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum CADPermissionsV2LinkQueries
    {
        [System.Runtime.Serialization.EnumMember(Value = @"NEVER")]
        Never = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"CREATE_ONLY")]
        CreateOnly = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"ALWAYS")]
        Always = 2,
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class CADIncidentPermissions
    {
        [Newtonsoft.Json.JsonProperty("allowEdit", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AllowEdit { get; set; }

        [Newtonsoft.Json.JsonProperty("allowComment", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AllowComment { get; set; }

        [Newtonsoft.Json.JsonProperty("allowSelfAssign", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AllowSelfAssign { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class CADAgency
    {
        [Newtonsoft.Json.JsonProperty("key", Required = Newtonsoft.Json.Required.Always)]
        public string Key { get; set; }

        [Newtonsoft.Json.JsonProperty("alias", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Alias { get; set; }

        [Newtonsoft.Json.JsonProperty("ccAdminName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CcAdminName { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class CameraIntegrationPermissions
    {
        [Newtonsoft.Json.JsonProperty("manageInCarCamera", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ManageInCarCamera { get; set; }

        [Newtonsoft.Json.JsonProperty("manageBodyWornCamera", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ManageBodyWornCamera { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class LoginV2EsriToken
    {
        [Newtonsoft.Json.JsonProperty("esriApiKey", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string EsriApiKey { get; set; }

        [Newtonsoft.Json.JsonProperty("esriApiKeyExpires", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? EsriApiKeyExpires { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class V2LoginErrorResponse
    {
        [Newtonsoft.Json.JsonProperty("message", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Message { get; set; }

        [Newtonsoft.Json.JsonProperty("allowedAgencies", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<LoginAgency> AllowedAgencies { get; set; }

        [Newtonsoft.Json.JsonProperty("errorCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public V2LoginErrorResponseErrorCode ErrorCode { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum V2LoginErrorResponseErrorCode
    {
        [System.Runtime.Serialization.EnumMember(Value = @"AGENCY_NOT_AUTHORIZED")]
        AgencyNotAuthorized = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"APP_INSTALL_EXPIRED")]
        AppInstallExpired = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"APP_INSTALL_NOT_FOUND")]
        AppInstallNotFound = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"AUTH_FAILED")]
        AuthFailed = 3,
    }
}
