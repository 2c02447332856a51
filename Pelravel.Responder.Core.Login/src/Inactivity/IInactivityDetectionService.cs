/*
 * Source of inactivity events, switched on and off by StartDetecting and StopDetecting.
 */
namespace Pelravel.Responder.Core.Login.Inactivity;

public interface IInactivityDetectionService
{
    event EventHandler InactivityDetected;
    void StartDetecting();
    void StopDetecting();

    // Force an inactivity event to trigger for testing.
    void ForceInactivity();
}
