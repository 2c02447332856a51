/*
 * Finishes setting up server data and reports which kind of failure occurred.
 * ServerProvisioningException pairs that kind with a ProvisioningFailureReason, and LoginResult
 * maps the kind to a login error.
 */
namespace Pelravel.Responder.Core.Login.ServerProvisioning;

public interface IServerProvisioningService
{
    Task FinishProvisioningAsync(CancellationToken token);
    ProvisionExceptionType GetFailureType();
}

public enum ProvisionExceptionType
{
    /// <summary>
    /// Unspecific error in provisioning other server data apart from Spec.
    /// </summary>
    OtherServerProvisioning,

    /// <summary>
    /// Unable to read Spec data.
    /// </summary>
    NoSpec,

    /// <summary>
    /// Using an unsupported Spec format, consider upgrading Responder.
    /// </summary>
    NotSupportedSpec,

    /// <summary>
    /// Provisioning was successful, but loading of some provisioning-dependent components has failed.
    /// </summary>
    Loading
}

/// <summary>
/// Why setup failed, kept apart from which part failed: no connection, a time-out or another error.
/// </summary>
public enum ProvisioningFailureReason
{
    NoComms,
    Timeout,
    Error
}
