namespace Pelravel.Responder.Core.Camera.Services.Internal.Services
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using Pelravel.Responder.Core.Camera.Services.Internal.Generated.SyriRioG3;
    using Pelravel.Responder.Infrastructure.Util.Event;

    /// <summary>
    /// Encapsulates the details of connecting to and communicating with the SyriRio G3 server via
    /// the websocket service and protocol
    /// </summary>
    public interface ICameraWebSocketService
    {
        /// <summary>
        /// Event fired when the connection to the server was lost
        /// </summary>
        event EventHandler ConnectionLost;

        /// <summary>
        /// Event raised when new notification were received from server
        /// </summary>
        event EventListener<WSNotificationBase, ICameraWebSocketService> NotificationReceived;

        /// <summary>
        /// Asynchronously connects to websocket service
        /// </summary>
        /// <param name="webSocketUrl">The websocket URL to connect to</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>Task awaiter</returns>
        Task ConnectAsync(string webSocketUrl, CancellationToken cancellationToken);

        /// <summary>
        /// Asynchronously disconnects from websocket service
        /// </summary>
        /// <returns>Task awaiter</returns>
        Task DisconnectAsync();
    }
}
