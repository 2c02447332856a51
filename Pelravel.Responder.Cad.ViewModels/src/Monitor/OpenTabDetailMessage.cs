/*
 * Message asking for one tab detail view to open; it is the counterpart of
 * CloseTabDetailMessage.CloseTab.
 */
namespace Pelravel.Responder.Cad.ViewModels.Monitor
{
    public class OpenTabDetailMessage
    {
        private OpenTabDetailMessage(ITabDetail detail)
        {
            Detail = detail;
        }

        public ITabDetail Detail { get; }

        public static OpenTabDetailMessage OpenTab(ITabDetail detail)
        {
            return new OpenTabDetailMessage(detail);
        }
    }
}
