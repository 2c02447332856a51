/*
 * The body camera client's operations that the camera services call; SyriRioG3Client implements
 * them.
 */
namespace Pelravel.Responder.Core.Camera.Services.Internal.Generated.SyriRioG3
{
    using System.Threading;
    using System.Threading.Tasks;
    using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;

    /// <summary>
    /// The operations the camera services call on the body camera; registration binds it to
    /// SyriRioG3Client, whose LoggedInOfficersInfoAsync and PutCameraAsync are not part of it.
    /// </summary>
    public interface ISyriRioG3Client
    {
        Task<SwaggerResponse<CameraList>> GetCamerasAsync(string deviceId, CancellationToken cancellationToken);

        Task<SwaggerResponse> OfficerLoginAsync(string deviceId, OfficerRequested body, CancellationToken cancellationToken);

        /// <summary>
        /// Unlike OfficerLoginAsync, it takes no cancellation token, so a caller cannot cancel a
        /// logout through this signature.
        /// </summary>
        Task<SwaggerResponse> OfficerLogoutAsync(string deviceId, OfficerRequested body);

        /// <summary>
        /// The token is Required.Always in AuthToken, so Newtonsoft fails to deserialize a reply
        /// that lacks it.
        /// </summary>
        Task<SwaggerResponse<AuthToken>> AuthenticateAsync(AuthTokenRequest body, CancellationToken cancellationToken);

        Task<SwaggerResponse<DeviceList>> GetDevicesAsync(CancellationToken cancellationToken);

        Task<SwaggerResponse<DeviceState>> GetDeviceStateAsync(string deviceId, CancellationToken cancellationToken);

        Task<SwaggerResponse<Configuration>> GetDeviceConfigAsync(string deviceId, CancellationToken cancellationToken);

        Task<SwaggerResponse> RecordStartAsync(string deviceId, CancellationToken cancellationToken);

        Task<SwaggerResponse> RecordStopAsync(string deviceId, CancellationToken cancellationToken);

        /// <summary>
        /// audio and restart travel as query values. The SDP offer that LiveStreamInfoGetAsync
        /// reads for the same camera is answered with SdpAnswerText through LiveStreamInfoPutAsync.
        /// </summary>
        Task<SwaggerResponse> LiveStreamStartAsync(string deviceId, string cameraId, bool audio, bool restart, CancellationToken cancellationToken);

        Task<SwaggerResponse<LiveStreamInfoResponse>> LiveStreamInfoGetAsync(string deviceId, string cameraId, CancellationToken cancellationToken);

        Task<SwaggerResponse> LiveStreamInfoPutAsync(string deviceId, string cameraId, LiveStreamInfoRequest body, CancellationToken cancellationToken);

        Task<SwaggerResponse> LiveStreamStopAsync(string deviceId, string cameraId, CancellationToken cancellationToken);

        /// <summary>
        /// The reply's "type" field picks DeviceNotificationEventUpdated or
        /// DeviceNotificationEventsListUpdated as the returned object.
        /// </summary>
        Task<SwaggerResponse<DeviceNotification>> GetDeviceNotificationByIdAsync(string deviceId, string notificationId, CancellationToken cancellationToken);

        /// <summary>
        /// limit and offset are strings, passed to the request as query values.
        /// </summary>
        Task<SwaggerResponse<RecordingEventList>> GetDeviceEventsAsync(string deviceId, string limit, string offset, CancellationToken cancellationToken);

        Task<SwaggerResponse<RecordingEvent>> GetDeviceEventAsync(string eventId, CancellationToken cancellationToken);

        /// <summary>
        /// tag names the path segment and body.Text carries its value;
        /// FinishTaggingOfDeviceEventAsync posts to the same event's tags/finish path.
        /// </summary>
        Task<SwaggerResponse> AddTagOfDeviceEventAsync(string eventId, string tag, EventTagItemValue body, CancellationToken cancellationToken);

        Task<SwaggerResponse> FinishTaggingOfDeviceEventAsync(string eventId, CancellationToken cancellationToken);
    }
}
