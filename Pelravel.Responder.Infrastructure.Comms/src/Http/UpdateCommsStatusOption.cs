namespace Pelravel.Responder.Infrastructure.Comms.Http;

/// <summary>
/// Specifies the options for updating communication status.
/// </summary>
public enum UpdateCommsStatusOption
{
    /// <summary>
    /// Always update the status regardless of the result.
    /// </summary>
    Always,

    /// <summary>
    /// Update the status only if the response is successful. So far this seems the most indicated.
    /// </summary>
    OnlyIfSuccess,

    /// <summary>
    /// Never update the status.
    /// </summary>
    Never
}
