/*
 * Holds session timing settings (duration, warning offset and an optional offline access duration)
 * and compares instances by value over all three.
 */
namespace Pelravel.Responder.Core.Login.Internal.Models.SessionExpiration;

public class SavedSessionExpiration : ISessionExpiration, IEquatable<SavedSessionExpiration>
{
    public SavedSessionExpiration()
    {
    }

    public TimeSpan SessionDuration { get; set; }

    public TimeSpan SessionWarningOffset { get; set; }

    public TimeSpan? OfflineAccessDuration { get; set; }

    public override bool Equals(object? obj)
    {
        if (obj is null)
        {
            return false;
        }

        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        // Because of the exact type check, an instance does not equal an instance of a derived
        // type, even one with the same values.
        return obj.GetType() == GetType() && Equals((SavedSessionExpiration)obj);
    }

    public bool Equals(SavedSessionExpiration? other)
    {
        if (other is null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // Nullable.Equals treats two missing offline durations as equal and treats a missing one
        // as unequal to any set value.
        return SessionDuration.Equals(other.SessionDuration) &&
               SessionWarningOffset.Equals(other.SessionWarningOffset) && 
               Nullable.Equals(OfflineAccessDuration, other.OfflineAccessDuration);
    }

    /// <summary>
    /// Hashes the same three values that Equals compares, so equal instances hash alike.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCode.Combine(SessionDuration, SessionWarningOffset, OfflineAccessDuration);
    }
}
