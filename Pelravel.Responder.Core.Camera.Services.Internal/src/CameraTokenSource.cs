/*
 * Holds the camera session token under a lock and announces expiry to subscribers such as the
 * connection service and the clients that attach the token to their requests.
 */
namespace Pelravel.Responder.Core.Camera.Services.Internal.Services;

public class CameraTokenSource : ICameraTokenSource
{
    #region - Events -

    public event EventHandler? TokenExpired;

    #endregion
    #region - Fields -

    private readonly object _lock = new();
    private string? _authToken;

    #endregion
    #region - Constructors -

    public CameraTokenSource()
    {
    }

    #endregion
    #region - Public Methods -

    public string AuthToken
    {
        get
        {
            lock (_lock)
            {
                // Can return null despite the non-null type, both before the token is first set
                // and after expiry.
                return _authToken!;
            }
        }
        set
        {
            lock (_lock)
            {
                _authToken = value;
            }
        }
    }

    /// <summary>
    /// False when the token is null or empty.
    /// </summary>
    public bool HasToken => string.IsNullOrEmpty(AuthToken) is false;

    public void NotifyTokenExpired()
    {
        // The token is cleared before the event is raised, so handlers already see HasToken as
        // false.
        AuthToken = null!;
        TokenExpired?.Invoke(this, EventArgs.Empty);
    }

    #endregion
}
