/* Generated evidence gateway models: upload replies, content links, descriptions, chain of custody and the enums the file models name. */
namespace Pelravel.Responder.Core.GatewayClients.Generated.Evidence
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class InitialFileUploadResponse
    {
        [Newtonsoft.Json.JsonProperty("evidenceId", Required = Newtonsoft.Json.Required.Always)]
        public string EvidenceId { get; set; }

        [Newtonsoft.Json.JsonProperty("expiryTime", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? ExpiryTime { get; set; }

        [Newtonsoft.Json.JsonProperty("chunks", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<ChunkDto> Chunks { get; set; } = new System.Collections.ObjectModel.Collection<ChunkDto>();
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class ContinuationHeaderDto
    {
        [Newtonsoft.Json.JsonProperty("key", Required = Newtonsoft.Json.Required.Always)]
        public string Key { get; set; }

        [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.Always)]
        public string Value { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class FileCompleteDto
    {
        [Newtonsoft.Json.JsonProperty("name", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonProperty("sha256", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Sha256 { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class ContentLinkDto
    {
        [Newtonsoft.Json.JsonProperty("contentLink", Required = Newtonsoft.Json.Required.Always)]
        public string ContentLink { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class DescriptionDto
    {
        [Newtonsoft.Json.JsonProperty("description", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Description { get; set; }

        [Newtonsoft.Json.JsonProperty("deviceId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DeviceId { get; set; }

        [Newtonsoft.Json.JsonProperty("appInstallId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AppInstallId { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class ChainOfCustodyStatus
    {
        [Newtonsoft.Json.JsonProperty("status", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public ChainOfCustodyStatusStatus Status { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum ChainOfCustodyStatusStatus
    {
        [System.Runtime.Serialization.EnumMember(Value = @"SUCCESS")]
        Success = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"ERROR")]
        Error = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"NOT_BALANCED")]
        Not_balanced = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"PENDING")]
        Pending = 3,
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class AttachmentConflictResponse
    {
        [Newtonsoft.Json.JsonProperty("evidenceId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string EvidenceId { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class ResponseChainOfCustodyDto
    {
        [Newtonsoft.Json.JsonProperty("status", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Status { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum AssetStorageTypeDto
    {
        [System.Runtime.Serialization.EnumMember(Value = @"STANDARD")]
        Standard = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"ARCHIVE")]
        Archive = 1,
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum ArtifactStatus
    {
        [System.Runtime.Serialization.EnumMember(Value = @"PENDING")]
        Pending = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"AVAILABLE")]
        Available = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"FAILED")]
        Failed = 2,
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum AssetStateDto
    {
        [System.Runtime.Serialization.EnumMember(Value = @"UPLOADING")]
        Uploading = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"AVAILABLE")]
        Available = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"DELETED")]
        Deleted = 2,
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum AntivirusStatusDto
    {
        [System.Runtime.Serialization.EnumMember(Value = @"PENDING")]
        Pending = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"CLEAN")]
        Clean = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"INFECTED")]
        Infected = 2,
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class EnumeratedTagValueDto
    {
        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Id { get; set; }

        [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Value { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum ImportMetadataDtoMethod
    {
        [System.Runtime.Serialization.EnumMember(Value = @"INTERCEPT_PASS")]
        InterceptPass = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"SEARCH")]
        Search = 1,
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum FileLocationDtoSource
    {
        [System.Runtime.Serialization.EnumMember(Value = @"DEVICE")]
        Device = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"MANUAL")]
        Manual = 1,
    }
}
