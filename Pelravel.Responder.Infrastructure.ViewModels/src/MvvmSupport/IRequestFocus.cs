/*
 * Lets a caller register a handler that receives a string when focus is requested.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport
{
    public interface IRequestFocus
    {
        void RegisterForFocusRequest(Action<string> action); 
    }
}
