using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.Login.ViewModels.StateManager;

/// <summary>
/// Represents a centralized storage container for defining a login view model error
/// </summary>
public class LoginViewModelError
{
    /// <summary>
    /// Gets a localized string representing the error reason.
    /// </summary>
    public string ErrorText { get; }

    /// <summary>
    /// Gets optional exception provided error message for context.
    /// </summary>
    public string Message { get; }
    
    /// <summary>
    /// Gets optional localized error message parameter values for display.
    /// </summary>
    public IEnumerable<string> Parameters { get; }
    
    /// <summary>
    /// Gets a value indicating whether the error is fatal and should not be retried. A fatal
    /// error generally requires an application restart to resolve.
    /// </summary>
    public bool IsFatal { get; }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="LoginViewModelError"/> class.
    /// </summary>
    /// <param name="errorText">Localized error text for display</param>
    /// <param name="message">Optional message to display to include with the localized error text as context data.</param>
    /// <param name="parameters">List of parameter values with context data</param>
    /// <param name="isFatal">Whether this error is fatal. When fatal the app should not be able to be retried.</param>
    public LoginViewModelError(
        string errorText, 
        string message = null, 
        IEnumerable<string> parameters = null,
        bool isFatal = false)
    {
        ErrorText = errorText;
        Message = message;
        Parameters = parameters;
        IsFatal = isFatal;
    }

    /// <summary>
    /// Gets a formatted error message consisting of the <see cref="ErrorText"/>, <see cref="Message"/> and
    /// <see cref="Parameters"/> if available.
    /// </summary>
    public string ToFormattedErrorMessage()
    {
        var result = ErrorText;

        if (Parameters != null)
        {
            result = string.Format(result, Parameters.ToArray());
        }
        
        if (Message != null)
        {
            result += ": " + Message;
        }
        
        return result;
    }
}
