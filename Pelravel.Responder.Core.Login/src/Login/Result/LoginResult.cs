/*
 * Immutable outcome of a login attempt: an error kind (None on success), an optional message, lock
 * details that are never null, and the database or provisioning exception behind a failure. The
 * factory methods turn specific failures into error kinds, so every login path returns the same
 * shape.
 */
using Pelravel.Responder.Core.Configuration.Device;
using Pelravel.Responder.Core.Login.ServerProvisioning;
using Pelravel.Responder.Infrastructure.Storage.Database;

namespace Pelravel.Responder.Core.Login.Login.Result;

public class LoginResult
{
    public LoginResult(
        LoginErrorType error,
        string? message = null,
        AuthenticationLockInfo? lockInfo = null,
        DatabaseFormatException? databaseFormatException = null,
        ServerProvisioningException? serverProvisioningException = null)
    {
        Error = error;
        Message = message;
        // A missing lock info becomes a fresh one with zero attempts remaining and no unlock date.
        // AccessLocked is then false, and callers never need to null-check LockInfo.
        LockInfo = lockInfo ?? new AuthenticationLockInfo();
        DatabaseFormatException = databaseFormatException;
        ServerProvisioningException = serverProvisioningException;
    }

    public LoginErrorType Error { get; }

    public string? Message { get; }

    public AuthenticationLockInfo LockInfo { get; }

    public DatabaseFormatException? DatabaseFormatException { get; }

    public ServerProvisioningException? ServerProvisioningException { get; }

    public static LoginResult CreateSuccess() => new(LoginErrorType.None);

    public static LoginResult CreateCancelled() => new(LoginErrorType.Cancelled);

    /// <summary>
    /// If resetSuccessful is false, the given error is dropped and Critical is returned instead.
    /// </summary>
    public static LoginResult CreateLoginWithError(LoginErrorType error, bool resetSuccessful)
    {
        if (!resetSuccessful)
        {
            return CreateCriticalFailure();
        }

        return new(error);
    }

    public static LoginResult CreateLoginWithError(LoginErrorType error)
    {
        return new(error);
    }

    public static LoginResult CreateAuthenticationError(LoginErrorType error, string message, AuthenticationLockInfo lockInfo)
    {
        return new(error, message, lockInfo);
    }

    public static LoginResult CreateDatabaseFormatError(DatabaseFormatException databaseFormatEx)
    {
        return new(LoginErrorType.UnexpectedDatabaseFormat, databaseFormatException: databaseFormatEx);
    }

    public static LoginResult CreateServerProvisioningError(ServerProvisioningException provisioningException)
    {
        // For example, a NoSpec failure yields SpecProvisioningIncomplete and
        // OtherServerProvisioning yields CodeTablesProvisioningIncomplete. The exception is kept
        // so its Reason stays available. A Type outside the four named values throws
        // InvalidEnumArgumentException.
        var loginErrorType = provisioningException.Type switch
        {
            ProvisionExceptionType.NoSpec => LoginErrorType.SpecProvisioningIncomplete,
            ProvisionExceptionType.NotSupportedSpec => LoginErrorType.NotSupportedSpecFormat,
            ProvisionExceptionType.OtherServerProvisioning => LoginErrorType.CodeTablesProvisioningIncomplete,
            ProvisionExceptionType.Loading => LoginErrorType.LoadProvisioningDependentIncomplete,
            _ => throw new System.ComponentModel.InvalidEnumArgumentException()
        };

        return new(loginErrorType, serverProvisioningException: provisioningException);
    }

    public static LoginResult CreateDeviceSetupError(DeviceSetupException deviceSetupEx)
    {
        // Only the inner exception's message is used, and with no inner exception the message is
        // null.
        var message = deviceSetupEx.InnerException?.Message;
        return new(LoginErrorType.DeviceSetupDenied, message);
    }

    public static LoginResult CreateCriticalFailure()
    {
        return new(LoginErrorType.Critical);
    }
}
