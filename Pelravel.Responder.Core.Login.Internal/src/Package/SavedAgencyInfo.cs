/*
 * Stored form of the agency settings written by AgencyInfoService. It has value equality over all
 * three fields, so records with the same settings compare equal and hash equal.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;

namespace Pelravel.Responder.Core.Login.Internal.Package;

public class SavedAgencyInfo : IEquatable<SavedAgencyInfo>
{
    public AgencyLiveness AgencyLiveness { get; set; }
    public AgencyType AgencyType { get; set; }
    public bool AllowsBiometricLogin { get; set; }

    public bool Equals(SavedAgencyInfo? other)
    {
        if (other is null) return false;
        if (ReferenceEquals(this, other)) return true;
        return AgencyLiveness == other.AgencyLiveness
            && AgencyType == other.AgencyType
            && AllowsBiometricLogin == other.AllowsBiometricLogin;
    }

    public override bool Equals(object? obj)
    {
        if (obj is null) return false;
        if (ReferenceEquals(this, obj)) return true;
        // The exact type check means an instance of a derived type never equals a base instance,
        // even when all fields match.
        if (obj.GetType() != GetType()) return false;
        return Equals((SavedAgencyInfo)obj);
    }

    public override int GetHashCode()
    {
        // Uses the same three fields as Equals, so equal records always produce equal hashes.
        return HashCode.Combine((int)AgencyLiveness, (int)AgencyType, AllowsBiometricLogin);
    }
}
