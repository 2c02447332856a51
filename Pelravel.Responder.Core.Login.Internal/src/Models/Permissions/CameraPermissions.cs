/*
 * Turns the login reply's camera block into two read-only camera management flags.
 */
using Pelravel.Responder.Core.Configuration.Services.Permissions;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;

namespace Pelravel.Responder.Core.Login.Internal.Models.Permissions;

public class CameraPermissions : ICameraPermissions
{
    public CameraPermissions(CameraIntegrationPermissions dto)
    {
        // A null block or a null flag gives false; only an explicit true passes.
        ManageInCarCamera = dto?.ManageInCarCamera == true;
        ManageBodyWornCamera = dto?.ManageBodyWornCamera == true;
    }

    public bool ManageInCarCamera { get; }
    public bool ManageBodyWornCamera { get; }
}
