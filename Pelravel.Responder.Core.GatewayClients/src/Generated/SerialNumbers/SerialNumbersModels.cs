/* Generated serial-number gateway models: the request with the batches a device holds, and the changes the server returns per pool. */
namespace Pelravel.Responder.Core.GatewayClients.Generated.SerialNumbers
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class SerialNumbersRequest
    {
        [Newtonsoft.Json.JsonProperty("deviceId", Required = Newtonsoft.Json.Required.Always)]
        public string DeviceId { get; set; }

        [Newtonsoft.Json.JsonProperty("appInstallId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AppInstallId { get; set; }

        [Newtonsoft.Json.JsonProperty("deviceType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public SerialNumbersRequestDeviceType? DeviceType { get; set; }

        [Newtonsoft.Json.JsonProperty("softwareVersion", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SoftwareVersion { get; set; }

        [Newtonsoft.Json.JsonProperty("currentSerialBatches", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<SerialNumbersRequestBatch> CurrentSerialBatches { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum SerialNumbersRequestDeviceType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"1")]
        Number1 = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"2")]
        Number2 = 1,
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class SerialNumbersRequestBatch
    {
        [Newtonsoft.Json.JsonProperty("poolType", Required = Newtonsoft.Json.Required.Always)]
        public string PoolType { get; set; }

        [Newtonsoft.Json.JsonProperty("serialNumbers", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<string> SerialNumbers { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class SerialNumbersResponse
    {
        [Newtonsoft.Json.JsonProperty("serialNumberBatches", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List<SerialNumbersResponseBatch> SerialNumberBatches { get; set; } = new System.Collections.Generic.List<SerialNumbersResponseBatch>();
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class SerialNumbersResponseBatch
    {
        [Newtonsoft.Json.JsonProperty("poolType", Required = Newtonsoft.Json.Required.Always)]
        public string PoolType { get; set; }

        [Newtonsoft.Json.JsonProperty("minimumBatchSize", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int MinimumBatchSize { get; set; }

        [Newtonsoft.Json.JsonProperty("addSerialNumbers", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<string> AddSerialNumbers { get; set; }

        [Newtonsoft.Json.JsonProperty("removeSerialNumbers", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<string> RemoveSerialNumbers { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class ShortDeviceIdResponse
    {
        [Newtonsoft.Json.JsonProperty("shortdeviceid", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Shortdeviceid { get; set; }
    }
}
