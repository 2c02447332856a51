/*
 * Holds the shared dependencies that the camera services and devices reach through one object, so
 * they all use the same logger factory, token source, session service, form factory and gateway
 * client.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Camera.Services.Internal.Generated.SyriRioG3;
using Pelravel.Responder.Core.Camera.Services.Internal.Services.Tagging;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Identity.User;

namespace Pelravel.Responder.Core.Camera.Services.Internal.Services;

public class CameraContext : ICameraContext
{
    public CameraContext(
        ILoggerFactory loggerFactory,
        ICameraThumbnailClient thumbnailClient,
        ICameraTagsFormFactory cameraTagsFormFactory,
        IIdentitySource identitySource,
        IUserSessionService userSessionService,
        ICameraTokenSource tokenSource)
    {
        LoggerFactory = loggerFactory;
        ThumbnailClient = thumbnailClient;
        CameraTagsFormFactory = cameraTagsFormFactory;
        UserSessionService = userSessionService;
        TokenSource = tokenSource;
        IdentitySource = identitySource;
    }

    /// <summary>
    /// Client is the only settable member and the constructor does not set it, so it stays null
    /// until assigned. Every gateway call in the other classes goes through it and would throw
    /// NullReferenceException before then.
    /// </summary>
    public ISyriRioG3Client Client { get; set; }
    public ILoggerFactory LoggerFactory { get; }
    public ICameraThumbnailClient ThumbnailClient { get; }
    public ICameraTagsFormFactory CameraTagsFormFactory { get; }
    public ICameraTokenSource TokenSource { get; }
    public IIdentitySource IdentitySource { get; }
    public IUserSessionService UserSessionService { get; }
}
