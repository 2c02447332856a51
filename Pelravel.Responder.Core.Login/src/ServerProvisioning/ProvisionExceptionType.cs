namespace Pelravel.Responder.Core.Login.ServerProvisioning;

public enum ProvisionExceptionType
{
    // the osw db spec is not data spec in GSON file, which is a expected case and should be handled through process
    OtherServerProvisioning,

    // operation found that no spec data were found
    NoSpec,

    // operation found that a spec data with a unsupported format was found
    NotSupportedSpec,

    // related code tables provisioning 
    Loading,
}
