namespace Pelravel.Responder.Core.Camera.Services.Internal.Services
{
    using Microsoft.Extensions.Logging;

    using Pelravel.Responder.Core.Camera.Services.Internal.Generated.SyriRioG3;
    using Pelravel.Responder.Core.Camera.Services.Internal.Services.Tagging;
    using Pelravel.Responder.Infrastructure.Identity.Session;
    using Pelravel.Responder.Infrastructure.Identity.User;

    /// <summary>
    /// Provides common things that camera service components need access to, such as logger instances and WebServices clients.
    /// </summary>
    public interface ICameraContext
    {
        /// <summary>
        /// Gets or sets client for making REST calls to the SyriRio G3 services.
        /// </summary>
        ISyriRioG3Client Client { get; set; }

        /// <summary>
        /// Gets the logger factory.
        /// </summary>
        ILoggerFactory LoggerFactory { get; }

        /// <summary>
        /// Gets client for getting thumbnails from camera.
        /// </summary>
        ICameraThumbnailClient ThumbnailClient { get; }

        /// <summary>
        /// Gets the camera tags form factory.
        /// </summary>
        ICameraTagsFormFactory CameraTagsFormFactory { get; }

        /// <summary>
        /// Gets the token source.
        /// </summary>
        ICameraTokenSource TokenSource { get; }

        /// <summary>
        /// Gets the <see cref="IIdentitySource"/>
        /// </summary>
        IIdentitySource IdentitySource { get; }

        IUserSessionService UserSessionService { get; }
    }
}
