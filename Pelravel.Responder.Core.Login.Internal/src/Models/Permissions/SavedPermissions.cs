/*
 * Stores the login reply as a saved config tagged with a permissions format string, through the
 * base class.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;

namespace Pelravel.Responder.Core.Login.Internal.Models.Permissions;

public class SavedPermissions : BaseSavedConfig<LoginV2Response>
{
    private const string PermissionsFormat = "2.0.0";

    public SavedPermissions()
    {
    }

    public SavedPermissions(LoginV2Response response, string format = PermissionsFormat, bool isUpToDate = true)
        : base(response, format, isUpToDate)
    {
    }

    public LoginV2Response GetResponse()
    {
        // Reads the stored reply, passing the current format to the base lookup.
        return GetConfig(PermissionsFormat);
    }
}
