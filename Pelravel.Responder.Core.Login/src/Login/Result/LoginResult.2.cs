/*
 * Carries a login outcome: an error type, where None means success, plus an optional message, lock
 * info and the exception behind a database or provisioning failure. Static factories choose the
 * error type for common cases and pass everything else through the constructor's optional
 * parameters.
 */
using System.ComponentModel;
using Pelravel.Responder.Core.Login.ServerProvisioning;
using Pelravel.Responder.Infrastructure.Storage.Database;

namespace Pelravel.Responder.Core.Login.Login.Result;

public class LoginResult
{
    public LoginErrorType Error { get; }
    public string Message { get; }
    public AuthenticationLockInfo LockInfo { get; }
    public DatabaseFormatException DatabaseFormatException { get; }
    public ServerProvisioningException ServerProvisioningException { get; }

    public static LoginResult CreateSuccess() =>
        new(LoginErrorType.None);

    public static LoginResult CreateCancelled() =>
        new(LoginErrorType.Cancelled);

    public static LoginResult CreateLoginWithError(LoginErrorType error) =>
        new(error);

    public static LoginResult CreateAuthenticationError(LoginErrorType error, string message,
        AuthenticationLockInfo lockInfo) =>
        new(error, message, lockInfo);

    public static LoginResult CreateDatabaseFormatError(DatabaseFormatException databaseFormatEx) =>
        new(LoginErrorType.UnexpectedDatabaseFormat, databaseFormatException: databaseFormatEx);

    public static LoginResult CreateServerProvisioningError(ServerProvisioningException provisioningException)
    {
        // Maps each provisioning exception type to a login error, for example Loading becomes
        // LoadProvisioningDependentIncomplete; any unlisted value throws
        // InvalidEnumArgumentException instead of returning a result.
        var error = provisioningException.Type switch
        {
            ProvisionExceptionType.NoSpec => LoginErrorType.SpecProvisioningIncomplete,
            ProvisionExceptionType.NotSupportedSpec => LoginErrorType.NotSupportedSpecFormat,
            ProvisionExceptionType.OtherServerProvisioning => LoginErrorType.CodeTablesProvisioningIncomplete,
            ProvisionExceptionType.Loading => LoginErrorType.LoadProvisioningDependentIncomplete,
            _ => throw new InvalidEnumArgumentException()
        };
        return new(error, serverProvisioningException: provisioningException);
    }

    public LoginResult(LoginErrorType error, string message = null,
        AuthenticationLockInfo lockInfo = null, DatabaseFormatException databaseFormatException = null,
        ServerProvisioningException serverProvisioningException = null)
    {
        Error = error;
        Message = message;
        // A missing lock info is replaced by an empty one, so LockInfo is never null; the empty
        // one has zero attempts remaining and a null UnlockDate, so AccessLocked reads false.
        LockInfo = lockInfo ?? new AuthenticationLockInfo();
        DatabaseFormatException = databaseFormatException;
        ServerProvisioningException = serverProvisioningException;
    }
}
