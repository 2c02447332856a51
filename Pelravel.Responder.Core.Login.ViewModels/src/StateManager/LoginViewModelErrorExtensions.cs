/*
 * Turns logout, login and startup results, and exceptions, into LoginViewModelError values whose
 * text comes from localized resources. Each ToLoginError returns null when there is nothing to
 * show; otherwise it pairs an error string with format arguments taken from the result's lock info
 * or attached exception. Login errors are fatal only for an unexpected database format, startup
 * errors always are, and logout and exception errors never are. Unlisted enum values map to an
 * empty string, except provisioning reasons, which throw.
 */
using Pelravel.Responder.Core.Login.Login.Result;
using Pelravel.Responder.Core.Login.Logout;
using Pelravel.Responder.Core.Login.ServerProvisioning;
using Pelravel.Responder.Core.Login.ViewModels.Properties;
using Pelravel.Responder.Core.Login.ViewModels.Startup;
using Pelravel.Responder.Infrastructure.Storage;
using Pelravel.Responder.Infrastructure.Storage.Database;

namespace Pelravel.Responder.Core.Login.ViewModels.StateManager;

public static class LoginViewModelErrorExtensions
{
    public static LoginViewModelError? ToLoginError(this LogoutResult logoutResult)
    {
        // Only LogoutErrorType.None counts as no error; every other value, including unlisted
        // ones, yields an error whose text may be empty.
        if (!logoutResult.IsError())
        {
            return null;
        }
        // Logout errors carry only the mapped text: no detail, parameters or fatal flag.
        return new LoginViewModelError(logoutResult.Error.ToErrorString());
    }

    private static bool IsError(this LogoutResult logoutResult) => logoutResult.Error != LogoutErrorType.None;
    
    public static string ToErrorString(this LogoutErrorType loginErrorType)
    {
        return loginErrorType switch
        {
            LogoutErrorType.None => string.Empty,
            LogoutErrorType.OnlineConnectivity => Resources.Logout_OnlineConnectivityErrorMessage,
            LogoutErrorType.OnlineOther => Resources.Logout_OnlineUnknownError,
            LogoutErrorType.Local => Resources.Logout_LocalError,
            _ => string.Empty
        };
    }

    public static LoginViewModelError? ToLoginError(this LoginResult attemptResult)
    {
        if (!attemptResult.IsError())
        {
            // Success and a cancellation return null, so a cancelled login shows nothing
            // even though ToErrorString has a text for Cancelled.
            return null;
        }
        // Example: IncorrectPin with two attempts left gives ErrorText Login_IncorrectPin,
        // Parameters ["2"] and IsFatal false.
        return new LoginViewModelError(attemptResult.Error.ToErrorString(), attemptResult.Message,
            attemptResult.ToLoginErrorParameters(), attemptResult.IsFatal());
    }
    
    public static LoginViewModelError? ToLoginError(this StartupResult attemptResult)
    {
        // Any value other than None is marked fatal, whatever its kind.
        if (attemptResult.Error != StartupErrorType.None)
        {
            return new LoginViewModelError(attemptResult.Error.ToErrorString(), attemptResult.Message,
                attemptResult.ToLoginErrorParameters(), isFatal: true);
        }

        return null;
    }

    public static LoginViewModelError ToLoginError(this Exception exception)
    {
        // The exception itself is not inspected; every exception maps to the generic unknown-error
        // text.
        return new LoginViewModelError( Resources.Login_UnknownError);
    }

    public static string ToErrorString(this ProvisioningFailureReason provisioningFailureReason)
    {
        // Reasons outside the three listed throw ArgumentOutOfRangeException rather than giving
        // empty text, and that exception propagates out of ToLoginError for the provisioning login
        // errors.
        return provisioningFailureReason switch
        {
            ProvisioningFailureReason.NoComms => Resources.Login_ProvisioningFailureNoComms,
            ProvisioningFailureReason.Timeout => Resources.Login_ProvisioningFailureNoTimeout,
            ProvisioningFailureReason.Error => Resources.Login_ProvisioningFailureError,
            _ => throw new ArgumentOutOfRangeException(nameof(provisioningFailureReason), provisioningFailureReason, null)
        };
    }
    
    /// <summary>
    /// Wraps a ready-made message as a non-fatal error with no detail or parameters.
    /// </summary>
    public static LoginViewModelError ToLoginError(this string error)
    {
        return new LoginViewModelError(error);
    }

    private static bool IsSuccess(this LoginResult loginResult)
    {
        return loginResult.Error == LoginErrorType.None;
    }

    private static bool IsCancelled(this LoginResult loginResult)
    {
        return loginResult.Error switch
        {
            LoginErrorType.Cancelled => true,
            _ => false
        };
    }

    private static bool IsError(this LoginResult loginResult)
    {
        // Anything that is neither Success nor a cancel kind counts as an error, including values
        // that ToErrorString does not list.
        return !(IsSuccess(loginResult) || IsCancelled(loginResult));
    }

    private static IEnumerable<string> ToLoginErrorParameters(this LoginResult attemptResult)
    {
        // The null-forgiving operators rely on the result carrying lock info for IncorrectPin and
        // the provisioning or database exception for the matching kinds; a missing one throws
        // NullReferenceException here. All other kinds get an empty list, which still goes through
        // string.Format.
        return attemptResult.Error switch
        {
            LoginErrorType.IncorrectPin => attemptResult.LockInfo!.ToLoginErrorParameters(),
            LoginErrorType.UnexpectedDatabaseFormat => attemptResult.DatabaseFormatException!.ToLoginErrorParameters(),
            LoginErrorType.SpecProvisioningIncomplete => attemptResult.ServerProvisioningException!.ToLoginErrorParameters(),
            LoginErrorType.LoadProvisioningDependentIncomplete => attemptResult.ServerProvisioningException!.ToLoginErrorParameters(),
            LoginErrorType.CodeTablesProvisioningIncomplete => attemptResult.ServerProvisioningException!.ToLoginErrorParameters(),
            
            _ => []
        };
    }

    private static IEnumerable<string> ToLoginErrorParameters(this StartupResult attemptResult)
    {
        // The attached exception goes through the type-testing overload, which returns null for
        // unrecognised types; Parameters is then null and no formatting happens.
        return attemptResult.Error switch
        {
            StartupErrorType.UnexpectedDatabaseFormat => attemptResult.Exception!.ToLoginErrorParameters(),
            StartupErrorType.Storage => attemptResult.Exception!.ToLoginErrorParameters(),
            StartupErrorType.CreateKeyError => attemptResult.Exception!.ToLoginErrorParameters(),
            _ => []
        };
    }

    private static IEnumerable<string> ToLoginErrorParameters(this AuthenticationLockInfo lockInfo)
    {
        // Uses the current culture's integer formatting.
        return [lockInfo.AccessAttemptsRemaining.ToString()];
    }

    private static IEnumerable<string>? ToLoginErrorParameters(this Exception exception)
    {
        // The first matching type wins, checked in this order: database format, encryption setup,
        // storage.
        if (exception is DatabaseFormatException databaseFormatException)
        {
            return databaseFormatException.ToLoginErrorParameters();
        }

        if (exception is EncryptionSetupException encryptionSetupException)
        {
            return encryptionSetupException.ToLoginErrorParameters();
        }

        if (exception is StorageException storageException)
        {
            return storageException.ToLoginErrorParameters();
        }

        // Null rather than an empty list, so ToFormattedErrorMessage skips string.Format for
        // unrecognised exceptions.
        return null;
    }

    private static IEnumerable<string> ToLoginErrorParameters(this StorageException storageException)
    {
        // The scope's ToString text fills placeholder {0}.
        return [storageException.DatabaseScope.ToString()];
    }

    private static IEnumerable<string> ToLoginErrorParameters(this DatabaseFormatException databaseFormatException)
    {
        // The order fixes the placeholders: {0} scope, {1} expected format, {2} actual format.
        return
        [
            databaseFormatException.DatabaseScope.ToString(),
            databaseFormatException.ExpectedFormat,
            databaseFormatException.ActualFormat
        ];
    }

    private static IEnumerable<string> ToLoginErrorParameters(this EncryptionSetupException encryptionSetupException)
    {
        // The single argument is itself localized text, chosen by whether domain-joined DPAPI
        // setup is required.
        return
        [
            encryptionSetupException.IsDomainJoinDPAPISetupRequired
                ? Resources.Login_TryDomainRWDCLogin
                : Resources.Login_UnknownError
        ];
    }

    public static IEnumerable<string> ToLoginErrorParameters(this ServerProvisioningException serverProvisioningException)
    {
        // One argument, the localized reason text, fills {0} of the provisioning error message.
        return [serverProvisioningException.Reason.ToErrorString()];
    }


    private static bool IsFatal(this LoginResult attemptResult)
    {
        // Only an unexpected database format marks a login error fatal; every other login failure
        // is non-fatal.
        return attemptResult.Error == LoginErrorType.UnexpectedDatabaseFormat;
    }

    public static string ToErrorString(this LoginErrorType loginErrorType)
    {
        // CommsError is the only kind whose text comes from the infrastructure resources
        // rather than this project's. Unlisted values return an empty string, so an unmapped kind
        // yields an error with empty text.
        return loginErrorType switch
        {
            LoginErrorType.None => string.Empty,
            LoginErrorType.Cancelled => Resources.Login_Cancelled, 
            LoginErrorType.AuthenticationError => Resources.Login_AuthenticationError,
            LoginErrorType.NotPermitted => Resources.Login_NotPermitted,
            LoginErrorType.InvalidNetwork => Resources.Login_InvalidNetwork,
            LoginErrorType.InvalidAgency => Resources.Login_InvalidAgency,
            LoginErrorType.InvalidAccount => Resources.Login_InvalidAccount,
            LoginErrorType.InvalidSoftwareVersion => Resources.Login_InvalidSoftwareVersion,
            LoginErrorType.PermissionCheckError => Resources.Login_PermissionCheckError,
            LoginErrorType.IncorrectPin => Resources.Login_IncorrectPin,
            LoginErrorType.EmptyPin => Resources.Login_EmptyPin,
            LoginErrorType.LogInFailure => Resources.Login_Failure,
            LoginErrorType.CommsError => Infrastructure.ViewModels.Properties.Resources.Infrastructure_CommsError,
            LoginErrorType.TooManyPinAttempts => Resources.Login_TooManyPinAttempts,
            LoginErrorType.UnexpectedDatabaseFormat => Resources.Login_UnexpectedDatabaseFormat,
            LoginErrorType.SpecProvisioningIncomplete => Resources.Login_SpecProvisioningError,
            LoginErrorType.NotSupportedSpecFormat => Resources.Login_NotSupportedSpecFormat,
            LoginErrorType.CodeTablesProvisioningIncomplete => Resources.Login_ServerProvisioningError,
            LoginErrorType.LoadProvisioningDependentIncomplete => Resources.Login_LoadDependentProvisioningError,
            LoginErrorType.UnlockFailure => Resources.Login_UnlockFailure,
            LoginErrorType.Critical => Resources.Login_CriticalError,
            LoginErrorType.DeviceSetupDenied => Resources.Login_DeviceSetupDenied,
            _ => string.Empty
        };
    }

    public static string ToErrorString(this StartupErrorType startupErrorType)
    {
        // Uses the same database-format text as the login mapping; None and unlisted values give
        // an empty string.
        return startupErrorType switch
        {
            StartupErrorType.None => string.Empty,
            StartupErrorType.UnexpectedDatabaseFormat => Resources.Login_UnexpectedDatabaseFormat,
            StartupErrorType.Storage => Resources.Login_StorageError,
            StartupErrorType.CreateKeyError => Resources.Login_EncryptionKeySetupError,
            _ => string.Empty
        };
    }
}
