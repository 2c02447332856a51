namespace Pelravel.Responder.Core.Login.Login.Result;

public enum LoginErrorType
{
    // The user obviously accepted.
    None,

    // The user cancelled, which did not have an adverse reaction.
    Cancelled,

    // There were unknown problems with authentication.  These are unlikely
    // recoverable.  More needs to be known about a domain service response before
    // elaborating on this error type.
    AuthenticationError,

    // Username but wrong password.
    IncorrectPin,

    // The password field was not filled-in
    EmptyPin,

    // There were problems performing a permission check.  These are unlikely recoverable.
    // If we can secure an agent id and verify this is not the case, maybe we can tighten
    // this error condition.
    PermissionCheckError,


    // The user authenticated, but permission was explicitly denied.
    // Login handling does not enforce circuit breakers on users that fail
    // this check yet provides guidance on how to proceed without authorisation.
    NotPermitted,

    // Something went wrong. This login attempt shouldn't happen.
    LogInFailure,

    // Network jammed pipile, IT Guy borked something, user tripped over a wire, …
    CommsError,

    // The user has consecutively failed to punch in the correct password too many times.
    // The user does not sent a failed login attempt here.  IE the first attempt
    // has already been tried and too many attempts are not permitted.
    TooManyPinAttempts,

    // The user attempts to read an offline database (for the first time) which is not of the expected format.
    UnexpectedDatabaseFormat,

    // The user attempts to open the offline database (for the first time) but spec data has not yet been provisioned. 
    SpecProvisioningIncomplete,

    // The user attempts to open the offline database (for the first time) but spec data of unsupported Spec format is provisioned.
    NotSupportedSpecFormat,
    
    // The user attempts to open the offline database (for the first time) but code tables data has not yet been provisioned.
    // This cannot be returned in 24.4 because we don't know the full set of provisioning dependencies yet.
    CodeTablesProvisioningIncomplete,
    
    // The user attempts to open the offline database (for the first time) but provisioning dependent data using GSON 'loads' mechanism has not yet been provisioned.
    // This cannot be returned in 24.4 because we don't know the full set of provisioning dependencies yet.
    LoadProvisioningDependentIncomplete,

    // The user has failed to complete agency change
    AgencyChangeFailure,

    UnlockFailure,

    ChangeAgencyRetryableFailure
}
