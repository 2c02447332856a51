/*
 * Opens a URI in its Windows default handler and reports whether the launch succeeded.
 */
using Pelravel.Responder.Infrastructure.Platform.System;
using Windows.System;

namespace Pelravel.Responder.Infrastructure.Platform.Internal.System;

public class SystemLauncherService : ISystemLauncherService
{
    public async Task<bool> LaunchUriAsync(Uri uri) => await Launcher.LaunchUriAsync(uri);
}
