/*
 * Carries one displayable login error (base text, optional detail, optional format arguments and a
 * fatal flag); ToFormattedErrorMessage joins text and detail with ": " before formatting.
 */
namespace Pelravel.Responder.Core.Login.ViewModels.StateManager;

public class LoginViewModelError
{
    public LoginViewModelError(string errorText, string? message = null, IEnumerable<string>? parameters = null, bool isFatal = false)
    {
        ErrorText = errorText;
        Message = message;
        Parameters = parameters;
        IsFatal = isFatal;
    }

    public string ErrorText { get; }
    public string? Message { get; }
    public IEnumerable<string>? Parameters { get; }
    public bool IsFatal { get; }
    public string ToFormattedErrorMessage()
    {
        var message = ErrorText;
        if (Message != null)
        {
            message += ": " + Message;
        }
    
        // A non-null but empty list still runs string.Format, so the combined text must then hold
        // no placeholders; for example "Error {0}" with ["3"] gives "Error 3".
        return Parameters == null ? message : string.Format(message, Parameters.ToArray());
    }
}
