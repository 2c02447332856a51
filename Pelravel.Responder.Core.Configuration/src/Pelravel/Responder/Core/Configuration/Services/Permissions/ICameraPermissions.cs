/*
 * Two flags that say whether the user may manage in-car and body-worn cameras.
 */

namespace Pelravel.Responder.Core.Configuration.Services.Permissions;

/// <summary>
/// Describes the <see cref="CameraType"/>s the user is permitted to manage.
/// </summary>
public interface ICameraPermissions
{
    bool ManageInCarCamera { get; }
    bool ManageBodyWornCamera { get; }
}
