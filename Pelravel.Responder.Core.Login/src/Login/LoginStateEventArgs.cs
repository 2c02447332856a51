/*
 * Payload for StateChanged: the new state plus optional details of an agency switch, naming the
 * user and the target agency.
 */
using Pelravel.Responder.Infrastructure.Identity.User;

namespace Pelravel.Responder.Core.Login.Login;

public class LoginStateEventArgs : EventArgs
{
    public LoginState State { get; init; }
    public AgencySwitchInfo? AgencySwitchInfo { get; init; }
}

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
