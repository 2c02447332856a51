/*
 * Wraps the signed-in user's personnel handle and exposes its alias and key, read from the handle
 * on each access.
 */
using Pelravel.Responder.App.Services.Cad.Models.Session;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Session;

public class CadCurrentUser : ICadCurrentUser
{
    private readonly PersonnelHandle _cadUser;

    public CadCurrentUser(PersonnelHandle cadUser)
    {
        _cadUser = cadUser;
    }

    public string Alias => _cadUser.Alias;
    public string Key => _cadUser.Key;
}
