/*
 * Holds remaining attempts and an unlock time; access is locked only until that local time passes.
 */
namespace Pelravel.Responder.Core.Login.Login.Result;

public class AuthenticationLockInfo
{
    public int AccessAttemptsRemaining { get; set; }

    public DateTime? UnlockDate { get; set; }

    public bool AccessLocked => UnlockDate is not null && DateTime.Now < UnlockDate;
}
