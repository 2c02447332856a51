/*
 * The generated device set-up client: asks the gateway for this device's id. A refusal (401, 403)
 * carries a LoginErrorResponse with the agencies the user may use; other failures throw
 * ApiException with the body.
 */
namespace Pelravel.Responder.Core.GatewayClients.Generated.DeviceSetup
{
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public interface IDeviceSetupClient
    {
        System.Threading.Tasks.Task<DeviceSetupResponse> SetDeviceIdAsync(DeviceSetupRequest body);

        System.Threading.Tasks.Task<DeviceSetupResponse> SetDeviceIdAsync(DeviceSetupRequest body, System.Threading.CancellationToken cancellationToken);
    }

    public partial class DeviceSetupClient : Pelravel.Responder.Core.GatewayClients.Base.BaseClient, IDeviceSetupClient
    {
        private readonly System.Net.Http.HttpClient _httpClient;

        public DeviceSetupClient(System.Net.Http.HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public virtual System.Threading.Tasks.Task<DeviceSetupResponse> SetDeviceIdAsync(DeviceSetupRequest body) =>
            SetDeviceIdAsync(body, System.Threading.CancellationToken.None);

        public virtual async System.Threading.Tasks.Task<DeviceSetupResponse> SetDeviceIdAsync(DeviceSetupRequest body, System.Threading.CancellationToken cancellationToken) =>
            (await SendAsync<DeviceSetupResponse, LoginErrorResponse>(_httpClient, CreateRequest("POST", "v1/deviceSetup", body), cancellationToken, 401, 403).ConfigureAwait(false)).Result;
    }
}
