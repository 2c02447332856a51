/*
 * Stores the agency's liveness, type and biometric flag, and compares instances by value on those
 * three values.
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
        if (other is null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }

        return AgencyLiveness == other.AgencyLiveness && AgencyType == other.AgencyType && AllowsBiometricLogin == other.AllowsBiometricLogin;
    }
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

        // An exact type match is required, so a derived instance does not compare equal to this
        // type.
        return obj.GetType() == GetType() && Equals((SavedAgencyInfo)obj);
    }

    public override int GetHashCode()
    {
        // The enums are hashed as their int values alongside the flag, covering the same fields
        // that Equals compares.
        return HashCode.Combine((int) AgencyLiveness, (int) AgencyType, AllowsBiometricLogin);
    }
}
