namespace Pelravel.Responder.Core.Login.ServerProvisioning;

public enum ProvisioningFailureReason
{
    // unable to connect
    NoComms,

    // the provisioning process did not complete within allowed time
    Timeout,

    // the provisioning otherwise failed at run-time
    Error
}
