/*
 * Describes how application startup ended. The default constructor means no error. The factory
 * methods map storage, database-format and encryption-setup exceptions to their error kinds and
 * keep the exception, but never set Message. ShowInitialLoginViewModelAsync treats None as a clean
 * start and anything else as a failure.
 */
using System;

namespace Pelravel.Responder.Core.Login.ViewModels.Startup;

public class StartupResult
{
    public StartupErrorType Error { get; }
    public Exception? Exception { get; }
    public string? Message { get; }

    public static StartupResult FromDatabaseFormatError(
        Infrastructure.Storage.Database.DatabaseFormatException databaseFormatEx)
    {
        return new StartupResult(StartupErrorType.UnexpectedDatabaseFormat, databaseFormatEx);
    }

    public static StartupResult FromStorageError(Infrastructure.Storage.StorageException storageException)
    {
        return new StartupResult(StartupErrorType.Storage, storageException);
    }

    public static StartupResult FromEncryptionSetupError(
        Infrastructure.Storage.EncryptionSetupException encryptionSetupException)
    {
        return new StartupResult(StartupErrorType.CreateKeyError, encryptionSetupException);
    }

    public StartupResult(StartupErrorType error = StartupErrorType.None, Exception? exception = null,
        string? message = null)
    {
        Error = error;
        Exception = exception;
        Message = message;
    }
}
