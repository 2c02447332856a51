/*
 * Describes how application startup ended: an error category, the exception that caused it, and an
 * optional message. The static factories map database-format, storage and encryption-setup
 * exceptions to their matching categories, passing no message. Calling the constructor with no
 * arguments gives StartupErrorType.None and no exception.
 */
using Pelravel.Responder.Infrastructure.Storage;
using Pelravel.Responder.Infrastructure.Storage.Database;

namespace Pelravel.Responder.Core.Login.ViewModels.Startup;

public class StartupResult
{
    public StartupErrorType Error { get; }
    public Exception? Exception { get; }
    public string Message { get; }

    public static StartupResult FromDatabaseFormatError(DatabaseFormatException databaseFormatEx)
    {
        return new StartupResult(StartupErrorType.UnexpectedDatabaseFormat, databaseFormatEx);
    }

    public static StartupResult FromStorageError(StorageException storageException)
    {
        return new StartupResult(StartupErrorType.Storage, storageException);
    }

    /// <summary>
    /// Encryption setup failures are reported under the CreateKeyError category.
    /// </summary>
    public static StartupResult FromEncryptionSetupError(EncryptionSetupException encryptionSetupException)
    {
        return new StartupResult(StartupErrorType.CreateKeyError, encryptionSetupException);
    }

    /// <summary>
    /// Every parameter is optional, so callers set only the fields they need.
    /// </summary>
    public StartupResult(
        StartupErrorType error = StartupErrorType.None,
        Exception? exception = null,
        string? message = null)
    {
        Error = error;
        Exception = exception;
        Message = message;
    }
}
