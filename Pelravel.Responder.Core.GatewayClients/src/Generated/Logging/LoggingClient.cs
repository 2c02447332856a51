/*
 * The generated logging client: posts a batch of log entries, with the sender's metadata, to the
 * gateway. A failure status throws ApiException with the body.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.GatewayClients.Generated.Logging
{
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public interface ILoggingClient
    {
        Task AddLogsAsync(LogEntries body);

        Task AddLogsAsync(LogEntries body, CancellationToken cancellationToken);
    }

    public partial class LoggingClient : Pelravel.Responder.Core.GatewayClients.Base.BaseClient, ILoggingClient
    {
        private readonly HttpClient _httpClient;

        public LoggingClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public virtual Task AddLogsAsync(LogEntries body) => AddLogsAsync(body, CancellationToken.None);

        public virtual Task AddLogsAsync(LogEntries body, CancellationToken cancellationToken) =>
            SendAsync<object>(_httpClient, CreateRequest("POST", "v1/logs", body), cancellationToken);
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class LogEntries
    {
        [Newtonsoft.Json.JsonProperty("metadata", Required = Newtonsoft.Json.Required.Always)]
        public Metadata Metadata { get; set; }

        [Newtonsoft.Json.JsonProperty("logs", Required = Newtonsoft.Json.Required.Always)]
        public Body Logs { get; set; } = new Body();
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class Metadata
    {
        [Newtonsoft.Json.JsonProperty("appInstallId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AppInstallId { get; set; }

        [Newtonsoft.Json.JsonProperty("appSessionId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AppSessionId { get; set; }

        [Newtonsoft.Json.JsonProperty("deviceId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DeviceId { get; set; }

        [Newtonsoft.Json.JsonProperty("deviceName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DeviceName { get; set; }

        [Newtonsoft.Json.JsonProperty("deviceType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DeviceType { get; set; }
    }

    /// <summary>
    /// The log entries, each a JSON object as the log file holds it.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class Body : System.Collections.ObjectModel.Collection<object>
    {
    }
}
