/*
 * Records which kind of server provisioning failed and why, so LoginResult can map it to a login
 * error.
 */
namespace Pelravel.Responder.Core.Login.ServerProvisioning;

public class ServerProvisioningException : Exception
{
    /// <summary>
    /// Reuses the inner exception's message and keeps it as InnerException, so ex must not be null.
    /// </summary>
    public ServerProvisioningException(Exception ex, ProvisionExceptionType type, ProvisioningFailureReason reason)
        : base(ex.Message, ex)
    {
        Type = type;
        Reason = reason;
    }

    public ServerProvisioningException(ProvisionExceptionType type, ProvisioningFailureReason reason)
    {
        Type = type;
        Reason = reason;
    }

    public ProvisionExceptionType Type { get; }

    public ProvisioningFailureReason Reason { get; }
}
