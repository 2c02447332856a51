/*
 * Opens a URI asynchronously and returns whether the launch succeeded.
 */
using System;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Platform.System;

public interface ISystemLauncherService
{
    Task<bool> LaunchUriAsync(Uri uri);
}
