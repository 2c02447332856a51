/* Generated drive gateway models: the content link of a drive item. */
namespace Pelravel.Responder.Core.GatewayClients.Generated.Drive
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class DriveContentLinkResponse
    {
        [Newtonsoft.Json.JsonProperty("contentLink", Required = Newtonsoft.Json.Required.Always)]
        public string ContentLink { get; set; }

        [Newtonsoft.Json.JsonProperty("expiryTime", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? ExpiryTime { get; set; }
    }
}
