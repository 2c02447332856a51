/*
 * Wraps a LoginAgency as an IAgency, passing its Id and Name straight through and reading a
 * missing account-active flag as active.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Login;
using Pelravel.Responder.Infrastructure.Identity.User;

namespace Pelravel.Responder.Core.Login.Internal.Models.Permissions;

public class Agency : IAgency
{
    private readonly LoginAgency _agency;

    public Agency(LoginAgency agency)
    {
        _agency = agency;
    }

    public string Id => _agency.Id;

    public string Name => _agency.Name;

    public bool IsAccountActive => _agency.IsAccountActive ?? true;
}
