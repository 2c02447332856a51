/*
 * Reasons a permission check refuses access, each with a matching LoginErrorType.
 */
namespace Pelravel.Responder.Core.Login.Permissions;

public enum PermissionErrorCode
{
    InvalidNetwork,
    InvalidAgency,
    InvalidAccount,
    InvalidSoftwareVersion,
}
