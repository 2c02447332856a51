namespace Pelravel.Responder.Core.Login.ViewModels.Startup;

/// <summary>
/// Enumeration of what errors can happen while starting the app
/// </summary>
public enum StartupErrorType
{
    /// <summary>
    ///     No error
    /// </summary>
    None,
    /// <summary>
    ///     Unexpected database format
    /// </summary>
    UnexpectedDatabaseFormat,
    /// <summary>
    ///     Any other storage related error
    /// </summary>
    Storage,
    /// <summary>
    ///     Key creation related error, almost same as starge error but can be treated separetely 
    /// </summary>
    CreateKeyError
}
