/*
 * Kinds of error a login attempt can end with, where None means success.
 */
namespace Pelravel.Responder.Core.Login.Login.Result;

public enum LoginErrorType
{
    None = 0,
    Cancelled = 1,
    AuthenticationError = 2,
    IncorrectPin = 3,
    EmptyPin = 4,
    PermissionCheckError = 5,
    /// <summary>
    /// InvalidNetwork through InvalidSoftwareVersion match the four PermissionErrorCode values by
    /// name.
    /// </summary>
    NotPermitted = 6,
    InvalidNetwork = 7,
    InvalidAgency = 8,
    InvalidAccount = 9,
    InvalidSoftwareVersion = 10,
    LogInFailure = 11,
    CommsError = 12,
    TooManyPinAttempts = 13,
    UnexpectedDatabaseFormat = 14,
    /// <summary>
    /// SpecProvisioningIncomplete through LoadProvisioningDependentIncomplete are derived from
    /// ProvisionExceptionType in LoginResult.CreateServerProvisioningError.
    /// </summary>
    SpecProvisioningIncomplete = 15,
    NotSupportedSpecFormat = 16,
    CodeTablesProvisioningIncomplete = 17,
    LoadProvisioningDependentIncomplete = 18,
    AgencyChangeFailure = 19,
    UnlockFailure = 20,
    ChangeAgencyRetryableFailure = 21,
    /// <summary>
    /// LoginResult returns Critical when a reset after an error did not succeed.
    /// </summary>
    Critical = 22,
    DeviceSetupDenied = 23
}
