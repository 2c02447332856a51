/*
 * Lets a caller register a handler that receives the IFocusableIssue to focus.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

public interface IRequestIssueFocus
{
    void RegisterForFocusRequest(Action<IFocusableIssue> action);
}
