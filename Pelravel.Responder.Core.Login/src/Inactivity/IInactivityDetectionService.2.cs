namespace Pelravel.Responder.Core.Login.Inactivity;

/// <summary>
/// Encapsulates inactivity detection logic.
/// InactivityDetected event can be subscribed to in order to determine when a user has been inactive.
/// </summary>
public interface IInactivityDetectionService
{
    /// <summary>
    /// Raised when inactivity detected.
    /// </summary>
    event EventHandler InactivityDetected;

    /// <summary>
    /// Starts detecting for inactivity
    /// </summary>
    void StartDetecting();

    /// <summary>
    /// Stops detecting for inactivity
    /// </summary>
    void StopDetecting();

    /// <summary>
    /// Used to force inactivity
    /// </summary>
    void ForceInactivity();
}
