/*
 * Per-user PIN state: the current PIN, the newest few previous PINs, and the failed-attempt count
 * with an optional unlock date. Setting or clearing the PIN also clears the failure state.
 */
namespace Pelravel.Responder.Core.Login.Internal.Models.PinInfo;

public class UserPinInfo
{
    /// <summary>
    /// Cap on History length.
    /// </summary>
    private const int MaxItems = 3;
    public string UserId { get; set; } = null!;
    public PinEntry? CurrentPin { get; set; }
    public int FailedAttempts { get; set; }
    public DateTime? UnlockDate { get; set; }
    public List<PinEntry> History { get; set; }

    public UserPinInfo()
    {
        History = [];
    }

    /// <summary>
    /// Clears the PIN but leaves History untouched.
    /// </summary>
    public void ResetCurrentPin()
    {
        CurrentPin = null;
        ResetFails();
    }

    public void UpdateCurrentPin(PinEntry pinEntry)
    {
        CurrentPin = pinEntry;
        AddToHistory(pinEntry);
        ResetFails();
    }
    
    /// <summary>
    /// Newest entry first, oldest trimmed. Example: [A,B,C] plus D gives [D,A,B,C], then C is
    /// removed, leaving [D,A,B].
    /// </summary>
    private void AddToHistory(PinEntry pinEntry)
    {
        History.Insert(0, pinEntry);
        while (History.Count > MaxItems)
        {
            History.RemoveAt(History.Count - 1);
        }
    }

    public void ResetFails()
    {
        FailedAttempts = 0;
        UnlockDate = null;
    }
}
