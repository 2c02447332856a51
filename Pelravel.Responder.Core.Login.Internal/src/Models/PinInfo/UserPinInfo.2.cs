/*
 * Tracks a user's current PIN, failed-attempt count and unlock time, plus a newest-first history
 * of at most three PINs.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Login.Internal.Models.PinInfo;

public class UserPinInfo
{
    private const int MaxItems = 3;

    public UserPinInfo()
    {
        History = new List<PinEntry>();
    }

    public string UserId { get; set; }

    public PinEntry CurrentPin { get; set; }

    public int FailedAttempts { get; set; }

    public DateTime? UnlockDate { get; set; }

    public List<PinEntry> History { get; set; }

    /// <summary>
    /// Clears the current PIN and the failure state but leaves History intact.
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
    /// The history is kept newest first and trimmed from the end: with [C, B, A], adding D gives
    /// [D, C, B, A], and then A is dropped.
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
