/*
 * Checks the user's identity on the device (e.g. fingerprint or face) to unlock the session.
 */
namespace Pelravel.Responder.Infrastructure.Biometrics.Services;

public interface IBiometricsService
{
    bool IsBiometricsAvailable { get; }

    Task<bool> VerifyBiometricsAsync(string message);
}
