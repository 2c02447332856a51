/*
 * Wraps a LoginResponse as versioned saved configuration tagged with format "2.0.0". By default it
 * is stored with that format and marked up to date. GetResponse reads the response back through
 * the base class, asking for the same format.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;
using Pelravel.Responder.Infrastructure.Util.Smart;

namespace Pelravel.Responder.Core.Login.Internal.Models.Permissions;

public class SavedPermissions : BaseSavedConfig<LoginResponse>
{
    private const string PermissionsFormat = "2.0.0";

    public SavedPermissions()
    {
    }

    public SavedPermissions(LoginResponse response,
        string format = PermissionsFormat,
        bool isUpToDate = true)
        : base(response, format, isUpToDate)
    {
    }

    public LoginResponse GetResponse()
    {
        return GetConfig(PermissionsFormat);
    }
}
