/*
 * Records how many PIN attempts remain and until when access is blocked.
 */
namespace Pelravel.Responder.Core.Login.Login.Result;

public class AuthenticationLockInfo
{
    public int AccessAttemptsRemaining { get; set; }

    public DateTime? UnlockDate { get; set; }

    public bool AccessLocked
    {
        get
        {
            // Compared with local DateTime.Now, so an absent or past UnlockDate means unlocked.
            return this.UnlockDate.HasValue && DateTime.Now < this.UnlockDate.GetValueOrDefault();
        }
    }
}
