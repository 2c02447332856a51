/*
 * Stored session timing settings (session duration, warning offset and an optional offline access
 * duration) with value equality, so two records holding the same durations are treated as equal.
 */
namespace Pelravel.Responder.Core.Login.Internal.Models.SessionExpiration;

public class SavedSessionExpiration : ISessionExpiration, IEquatable<SavedSessionExpiration>
{
    public TimeSpan SessionDuration { get; set; }
    public TimeSpan SessionWarningOffset { get; set; }
    public TimeSpan? OfflineAccessDuration { get; set; }
    
    override public bool Equals(object? obj)
    {
        if (obj is null) return false;
        if (ReferenceEquals(this, obj)) return true;
        if (obj.GetType() != GetType()) return false;
        
        // The exact type check above means a derived instance never reaches the field comparison.
        return Equals((SavedSessionExpiration)obj);
    }

    public bool Equals(SavedSessionExpiration? other)
    {
        if (other is null) return false;
        if (ReferenceEquals(this, other)) return true;
        // Nullable TimeSpan equality treats two nulls as equal but null and a value as different,
        // so no offline access is not equal to TimeSpan.Zero.
        return SessionDuration.Equals(other.SessionDuration) 
               && SessionWarningOffset.Equals(other.SessionWarningOffset)
               && OfflineAccessDuration.Equals(other.OfflineAccessDuration);
    }

    override public int GetHashCode()
    {
        // Combines the same three fields that Equals compares, so equal records hash alike.
        return HashCode.Combine(SessionDuration, SessionWarningOffset, OfflineAccessDuration);
    }
}
