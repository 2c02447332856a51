/*
 * Read-only view of the signed-in personnel handle that passes its alias and key through, reading
 * the handle on each access.
 */
using Pelravel.Responder.Cad.Services.Models.Session;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Session;

public class CadCurrentUser : ICadCurrentUser
{
    private readonly PersonnelHandle _cadUser;

    public CadCurrentUser(PersonnelHandle cadUser)
    {
        _cadUser = cadUser;
    }

    public string? Alias => _cadUser.Alias;
    public string? Key => _cadUser.Key;
}
