using System;
using System.Collections.Generic;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Login.Login.Result;
using Pelravel.Responder.Core.Login.Logout;
using Pelravel.Responder.Core.Login.ServerProvisioning;
using Pelravel.Responder.Core.Login.ViewModels.Properties;
using Pelravel.Responder.Core.Login.ViewModels.Startup;
using Pelravel.Responder.Infrastructure.Storage;
using Pelravel.Responder.Infrastructure.Storage.Database;
using InfrastructureResources = Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources;

namespace Pelravel.Responder.Core.Login.ViewModels.StateManager;

/// <summary>
/// Provides extension methods for <see cref="LoginViewModelError"/>
/// </summary>
public static class LoginViewModelErrorExtensions
{
    /// <summary>
    /// Convert the the logout result to a login error
    /// </summary>
    /// <param name="logoutResult">The logout result to convert</param>
    /// <returns>Converted login error</returns>
    public static LoginViewModelError ToLoginError(this LogoutResult logoutResult)
    {
        if (!logoutResult.IsError())
        {
            return null;
        }
        
        return new LoginViewModelError(ToErrorString(logoutResult.Error));
    }

    private static bool IsError(this LogoutResult logoutResult) => logoutResult.Error != LogoutErrorType.NoError;
    
    /// <summary>
    /// Convert the login error type to an error string
    /// </summary>
    /// <param name="loginErrorType">The error type to convert</param>
    /// <returns>The converted error string</returns>
    public static string ToErrorString(this LogoutErrorType loginErrorType)
    {
        return loginErrorType switch
        {
            LogoutErrorType.NoError => string.Empty,
            LogoutErrorType.OnlineConnectivityError => Resources.Logout_OnlineConnectivityErrorMessage,
            LogoutErrorType.OnlineUnknownError => Resources.Logout_OnlineUnknownError,
            LogoutErrorType.LocalError => Resources.Logout_LocalError,
            _ => string.Empty
        };
    }
    
    /// <summary>
    /// Convert the login attempt result to a login error.
    /// </summary>
    /// <param name="attemptResult">The login attempt result to convert</param>
    /// <returns>Converted login error</returns>
    public static LoginViewModelError ToLoginError(this LoginResult attemptResult)
    {
        if (!attemptResult.IsError())
        {
            return null;
        }

        return new LoginViewModelError(
            ToErrorString(attemptResult.Error),
            attemptResult.Message,
            ToLoginErrorParameters(attemptResult),
            attemptResult.IsFatal());
    }

    /// <summary>
    /// Convert the startup result to a login error
    /// </summary>
    /// <param name="attemptResult">The startup result to convert</param>
    /// <returns>Converted login error</returns>
    public static LoginViewModelError ToLoginError(this StartupResult attemptResult)
    {
        if (attemptResult.Error == StartupErrorType.None)
        {
            return null;
        }

        return new LoginViewModelError(
            ToErrorString(attemptResult.Error), 
            attemptResult.Message, 
            ToLoginErrorParameters(attemptResult),
            true);
    }

    /// <summary>
    /// Convert the exception error to a login error
    /// </summary>
    /// <param name="exception">The exception to convert</param>
    /// <returns>Converted login error</returns>
    public static LoginViewModelError ToLoginError(this Exception exception)
    {
        return new LoginViewModelError(
            Resources.Login_UnknownError);
    }
    
    /// <summary>
    /// Convert a <see cref="ProvisioningFailureReason"/> value to an error string.
    /// </summary>
    /// <param name="provisioningFailureReason">The value to be converted to a string</param>
    /// <returns>The error string</returns>
    public static string ToErrorString(this ProvisioningFailureReason provisioningFailureReason)
    {
        return provisioningFailureReason switch
        {
            ProvisioningFailureReason.NoCommunication => Resources.Login_ProvisioningFailureNoComms,
            ProvisioningFailureReason.Timeout => Resources.Login_ProvisioningFailureNoTimeout,
            ProvisioningFailureReason.Error => Resources.Login_ProvisioningFailureError,
            _ => throw new ArgumentOutOfRangeException(nameof(provisioningFailureReason), provisioningFailureReason, null)
        };
    }
    
    /// <summary>
    /// Convert the error string to the common login error structure
    /// </summary>
    /// <param name="error">The error string to convert</param>
    /// <returns>The login view model error</returns>
    public static LoginViewModelError ToLoginError(string error)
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
            LoginErrorType.Canceled => true,
            LoginErrorType.LogoutIsInProgress => true,
            LoginErrorType.ApplicationShutdown => true,
            _ => false
        };
    }

    private static bool IsError(this LoginResult loginResult)
    {
        return !loginResult.IsSuccess() && !loginResult.IsCancelled();
    }

    private static IEnumerable<string> ToLoginErrorParameters(this LoginResult attemptResult)
    {
        return attemptResult.Error switch
        {
            LoginErrorType.IncorrectPin => attemptResult.LockInfo.ToLoginErrorParameters(),
            LoginErrorType.Database => attemptResult.DatabaseFormatException.ToLoginErrorParameters(),
            LoginErrorType.SpecProvisioning => attemptResult.ServerProvisioningException.ToLoginErrorParameters(),
            LoginErrorType.LoadDependentProvisioning => attemptResult.ServerProvisioningException.ToLoginErrorParameters(),
            LoginErrorType.ServerProvisioning => attemptResult.ServerProvisioningException.ToLoginErrorParameters(),
            _ => new List<string>() // no op
        };
    }

    private static IEnumerable<string> ToLoginErrorParameters(this StartupResult attemptResult)
    {
        return attemptResult.Error switch
        {
            StartupErrorType.UnexpectedDatabaseFormat => attemptResult.Exception.ToLoginErrorParameters(),
            StartupErrorType.Storage => attemptResult.Exception.ToLoginErrorParameters(),
            StartupErrorType.CreateKeyError => attemptResult.Exception.ToLoginErrorParameters(),
            _ => new List<string>() // no op
        };
    }

    private static IEnumerable<string> ToLoginErrorParameters(this Login.Result.AuthenticationLockInfo lockInfo)
    {
        return new List<string>
        {
            lockInfo.AccessAttemptsRemaining.ToString()
        };
    }

    private static IEnumerable<string> ToLoginErrorParameters(this Exception exception)
    {
        return exception switch
        {
            DatabaseFormatException databaseFormatException => databaseFormatException.ToLoginErrorParameters(),
            EncryptionSetupException encryptionSetupException => encryptionSetupException.ToLoginErrorParameters(),
            StorageException storageException => storageException.ToLoginErrorParameters(),
            _ => null
        };
    }

    private static IEnumerable<string> ToLoginErrorParameters(this StorageException storageException)
    {
        return new List<string>
        {
            storageException.DatabaseScope.ToString()
        };
    }

    private static IEnumerable<string> ToLoginErrorParameters(this DatabaseFormatException databaseFormatException)
    {
        return new List<string>
        {
            databaseFormatException.DatabaseScope.ToString(),
            databaseFormatException.ExpectedFormat,
            databaseFormatException.ActualFormat
        };
    }

    private static IEnumerable<string> ToLoginErrorParameters(this EncryptionSetupException encryptionSetupException)
    {
        string message = encryptionSetupException.IsDomainJoinDPAPISetupRequired
            ? Resources.Login_TryDomainRWDCLogin
            : Resources.Login_UnknownError;

        return new List<string>
        {
            message
        };
    }

    /// <summary>
    /// Convert the server provisioning exception to login error string parameters
    /// </summary>
    /// <param name="serverProvisioningException">The exception to convert</param>
    /// <returns>The login error string parameters</returns>
    public static IEnumerable<string> ToLoginErrorParameters(this ServerProvisioningException serverProvisioningException)
    {
        return new List<string>
        {
            ToErrorString(serverProvisioningException.Reason)
        };
    }
    
    private static bool IsFatal(this LoginResult attemptResult)
    {
        return attemptResult.Error == LoginErrorType.Database;
    }

    /// <summary>
    /// Convert the login error type to an error string.
    /// </summary>
    /// <param name="loginErrorType">The login error type to convert</param>
    /// <returns>The error string</returns>
    public static string ToErrorString(this LoginErrorType loginErrorType)
    {
        return loginErrorType switch
        {
            LoginErrorType.None => string.Empty,
            LoginErrorType.Canceled => Resources.Login_Cancelled,
            LoginErrorType.AuthenticationError => Resources.Login_AuthenticationError,
            LoginErrorType.NotPermitted => Resources.Login_NotPermitted,
            LoginErrorType.PermissionError => Resources.Login_PermissionCheckError,
            LoginErrorType.IncorrectPin => Resources.Login_IncorrectPin,
            LoginErrorType.EmptyPin => Resources.Login_EmptyPin,
            LoginErrorType.UnkownError => Resources.Login_Failure,
            LoginErrorType.CommunicationError => InfrastructureResources.Infrastructure_CommsError,
            LoginErrorType.TooManyWrongPin => Resources.Login_TooManyPinAttempts,
            LoginErrorType.Database => Resources.Login_UnexpectedDatabaseFormat,
            LoginErrorType.SpecProvisioning => Resources.Login_SpecProvisioningError,
            LoginErrorType.SpecProvisioningFormat => Resources.Login_NotSupportedSpecFormat,
            LoginErrorType.ServerProvisioning => Resources.Login_ServerProvisioningError,
            LoginErrorType.LoadDependentProvisioning => Resources.Login_LoadDependentProvisioningError,
            LoginErrorType.UnlockFailure => Resources.Login_UnlockFailure,
            _ => string.Empty,
        };
    }

    /// <summary>
    /// Convert the startup error type to an error string
    /// </summary>
    /// <param name="startupErrorType">The error type to convert</param>
    /// <returns>The error string</returns>
    public static string ToErrorString(this StartupErrorType startupErrorType)
    {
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
