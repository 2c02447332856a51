/*
 * Exposes the current agency's liveness, its type and whether it allows biometric unlock, and
 * signals when this information changes.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using System;

namespace Pelravel.Responder.Core.Login.Package;

public interface IAgencyInfoService
{
    event EventHandler AgencyInfoChanged;

    AgencyLiveness AgencyLiveness { get; }

    AgencyType AgencyType { get; }

    bool AllowsBiometricUnlock { get; }
}
