/*
 * Carries one displayable login error (base text, optional detail, optional format arguments and a
 * fatal flag); ToFormattedErrorMessage formats the text, then joins the detail with ": ".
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
        // A non-null but empty list still runs string.Format on the text alone, so the detail may
        // hold braces; for example "Error {0}" with ["3"] gives "Error 3".
        var message = Parameters == null ? ErrorText : string.Format(ErrorText, Parameters.ToArray());
        if (Message != null)
        {
            message += ": " + Message;
        }

        return message;
    }
}
