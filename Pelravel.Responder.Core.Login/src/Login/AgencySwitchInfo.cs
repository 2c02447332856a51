using Pelravel.Responder.Infrastructure.Identity.User;

namespace Pelravel.Responder.Core.Login.Login;

// Use this to pass information about an agency switch onto subsequent login state events
public class AgencySwitchInfo
{
    public AgencySwitchInfo(IUser user, IAgency agency)
    {
        User = user;
        Agency = agency;
    }

    public IUser User { get; }

    public IAgency Agency { get; }
}
