/*
 * Exception that records which part of server data setup failed and why.
 * LoginResult.CreateServerProvisioningError maps its Type to a login error kind.
 */
namespace Pelravel.Responder.Core.Login.ServerProvisioning;
public class ServerProvisioningException : Exception
{
    /// <summary>
    /// Reuses the wrapped exception's message and keeps that exception as InnerException.
    /// </summary>
    public ServerProvisioningException(
        Exception ex,
        ProvisionExceptionType type,
        ProvisioningFailureReason reason) : base(ex.Message, ex)
    {
        Type = type;
        Reason = reason;
    }

    public ServerProvisioningException(
        ProvisionExceptionType type,
        ProvisioningFailureReason reason)
    {
        Type = type;
        Reason = reason;
    }

    public ProvisionExceptionType Type { get; }
    public ProvisioningFailureReason Reason { get; }
}
