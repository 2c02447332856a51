/*
 * The remaining body camera operations that the camera services call, each a request for its path
 * under the base URL (ids escaped, paging values in the query) with its JSON body where it has one.
 */
namespace Pelravel.Responder.Core.Camera.Services.Internal.Generated.SyriRioG3
{
    using System.Threading;
    using System.Threading.Tasks;
    using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;

    public partial class SyriRioG3Client
    {
        /// <summary>
        /// Paths here have no leading slash and are appended to BaseUrl, whose setter adds a
        /// trailing "/"; an empty or null BaseUrl leaves the path relative.
        /// </summary>
        public virtual Task<SwaggerResponse<AuthToken>> AuthenticateAsync(AuthTokenRequest body, CancellationToken cancellationToken) =>
            SendAsync<AuthToken>("POST", "auth/token", body, cancellationToken);

        /// <summary>
        /// No body is sent; the reply's required "data" list fills DeviceList.
        /// </summary>
        public virtual Task<SwaggerResponse<DeviceList>> GetDevicesAsync(CancellationToken cancellationToken) =>
            SendAsync<DeviceList>("GET", "devices", null, cancellationToken);

        /// <summary>
        /// This call gives GET devices/{escaped deviceId}/state. The same devices/{id} prefix
        /// serves the config, officers, record and events calls below.
        /// </summary>
        public virtual Task<SwaggerResponse<DeviceState>> GetDeviceStateAsync(string deviceId, CancellationToken cancellationToken) =>
            SendAsync<DeviceState>("GET", "devices/" + Escape(deviceId) + "/state", null, cancellationToken);

        public virtual Task<SwaggerResponse<Configuration>> GetDeviceConfigAsync(string deviceId, CancellationToken cancellationToken) =>
            SendAsync<Configuration>("GET", "devices/" + Escape(deviceId) + "/config", null, cancellationToken);

        /// <summary>
        /// This call is not part of ISyriRioG3Client. LoggedInOfficersInfo declares no properties,
        /// so a success gives an object with no readable fields.
        /// </summary>
        public virtual Task<SwaggerResponse<LoggedInOfficersInfo>> LoggedInOfficersInfoAsync(string deviceId, CancellationToken cancellationToken) =>
            SendAsync<LoggedInOfficersInfo>("GET", "devices/" + Escape(deviceId) + "/officers", null, cancellationToken);

        /// <summary>
        /// Start and stop post no body, and a success carries no result value, only the untyped
        /// SwaggerResponse.
        /// </summary>
        public virtual Task<SwaggerResponse> RecordStartAsync(string deviceId, CancellationToken cancellationToken) =>
            SendAsync("POST", "devices/" + Escape(deviceId) + "/record/start", null, cancellationToken);

        public virtual Task<SwaggerResponse> RecordStopAsync(string deviceId, CancellationToken cancellationToken) =>
            SendAsync("POST", "devices/" + Escape(deviceId) + "/record/stop", null, cancellationToken);

        /// <summary>
        /// CameraPath with an empty operation gives devices/{id}/cameras/{cameraId} itself. The
        /// body type declares no properties, and the reply reads as CameraGET_attributes. This call
        /// is not part of ISyriRioG3Client.
        /// </summary>
        public virtual Task<SwaggerResponse<CameraGET_attributes>> PutCameraAsync(string deviceId, string cameraId, CameraPUT_attributes body, CancellationToken cancellationToken) =>
            SendAsync<CameraGET_attributes>("PUT", CameraPath(deviceId, cameraId, ""), body, cancellationToken);

        /// <summary>
        /// Url adds audio and restart to the camera's liveview/start path as query pairs, for
        /// example (audio, true) and (restart, false).
        /// </summary>
        public virtual Task<SwaggerResponse> LiveStreamStartAsync(string deviceId, string cameraId, bool audio, bool restart, CancellationToken cancellationToken) =>
            SendAsync("POST", Url(CameraPath(deviceId, cameraId, "/liveview/start"), ("audio", audio), ("restart", restart)), null, cancellationToken);

        /// <summary>
        /// GET and PUT share devices/{id}/cameras/{cameraId}/liveview/info: GET reads sdpOfferText
        /// and PUT sends sdpAnswerText.
        /// </summary>
        public virtual Task<SwaggerResponse<LiveStreamInfoResponse>> LiveStreamInfoGetAsync(string deviceId, string cameraId, CancellationToken cancellationToken) =>
            SendAsync<LiveStreamInfoResponse>("GET", CameraPath(deviceId, cameraId, "/liveview/info"), null, cancellationToken);

        public virtual Task<SwaggerResponse> LiveStreamInfoPutAsync(string deviceId, string cameraId, LiveStreamInfoRequest body, CancellationToken cancellationToken) =>
            SendAsync("PUT", CameraPath(deviceId, cameraId, "/liveview/info"), body, cancellationToken);

        public virtual Task<SwaggerResponse> LiveStreamStopAsync(string deviceId, string cameraId, CancellationToken cancellationToken) =>
            SendAsync("POST", CameraPath(deviceId, cameraId, "/liveview/stop"), null, cancellationToken);

        /// <summary>
        /// Both ids are escaped as separate path segments.
        /// </summary>
        public virtual Task<SwaggerResponse<DeviceNotification>> GetDeviceNotificationByIdAsync(string deviceId, string notificationId, CancellationToken cancellationToken) =>
            SendAsync<DeviceNotification>("GET", "devices/" + Escape(deviceId) + "/notifications/" + Escape(notificationId), null, cancellationToken);

        /// <summary>
        /// Both paging strings go to Url as they are, and the path stays devices/{id}/events.
        /// </summary>
        public virtual Task<SwaggerResponse<RecordingEventList>> GetDeviceEventsAsync(string deviceId, string limit, string offset, CancellationToken cancellationToken) =>
            SendAsync<RecordingEventList>("GET", Url("devices/" + Escape(deviceId) + "/events", ("limit", limit), ("offset", offset)), null, cancellationToken);

        /// <summary>
        /// Events are addressed by event id alone, under events/ rather than under a device path.
        /// </summary>
        public virtual Task<SwaggerResponse<RecordingEvent>> GetDeviceEventAsync(string eventId, CancellationToken cancellationToken) =>
            SendAsync<RecordingEvent>("GET", "events/" + Escape(eventId), null, cancellationToken);

        /// <summary>
        /// eventId and tag are escaped as separate segments, and the tag's text goes in the JSON
        /// body.
        /// </summary>
        public virtual Task<SwaggerResponse> AddTagOfDeviceEventAsync(string eventId, string tag, EventTagItemValue body, CancellationToken cancellationToken) =>
            SendAsync("PUT", "events/" + Escape(eventId) + "/tags/" + Escape(tag), body, cancellationToken);

        public virtual Task<SwaggerResponse> FinishTaggingOfDeviceEventAsync(string eventId, CancellationToken cancellationToken) =>
            SendAsync("POST", "events/" + Escape(eventId) + "/tags/finish", null, cancellationToken);

        /// <summary>
        /// operation is appended without escaping, so it must be empty or start with "/". For
        /// example, ("d1", "c2", "/liveview/stop") gives devices/d1/cameras/c2/liveview/stop when
        /// Escape returns the ids as they are.
        /// </summary>
        private string CameraPath(string deviceId, string cameraId, string operation) =>
            "devices/" + Escape(deviceId) + "/cameras/" + Escape(cameraId) + operation;
    }
}
