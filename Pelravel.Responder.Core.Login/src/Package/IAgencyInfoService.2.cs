using Pelravel.Responder.Core.Configuration.Models.Shared;

namespace Pelravel.Responder.Core.Login.Package;

/// <summary>
/// Provides access to the current Agency Specification permissions
/// </summary>
public interface IAgencyInfoService
{
    /// <summary>
    /// Raised when info has changed
    /// </summary>
    event EventHandler AgencyInfoChanged;

    /// <summary>
    /// Returns the current agency Liveness permission
    /// </summary>
    AgencyLiveness AgencyLiveness { get; }

    /// <summary>
    /// Returns the current agency Type permission
    /// </summary>
    AgencyType AgencyType { get; }
    
    /// <summary>
    /// Returns the current Biometric Unlock Allowed permission
    /// </summary>
    bool AllowsBiometricUnlock { get; }

}
