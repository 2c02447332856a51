/*
 * Log scope entries of the camera services: the scope that marks the camera's own connection work.
 */
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.Core.Camera.Services.Internal.Logging;

public static class ILogScopeExtensions
{
    public static ILogScope CameraDemo(this ILogScope scope)
    {
        return scope.AddProperty("cameraDemo", true);
    }
}
