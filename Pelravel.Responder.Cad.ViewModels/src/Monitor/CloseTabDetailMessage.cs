/*
 * Messages asking for a tab detail view to close. CloseTab names one detail; CloseAll leaves
 * Detail null, which stands for every open detail.
 */
namespace Pelravel.Responder.Cad.ViewModels.Monitor
{
    public class CloseTabDetailMessage
    {
        private CloseTabDetailMessage()
        {

        }
        private CloseTabDetailMessage(ITabDetail detail)
        {
            Detail = detail;
        }

        public ITabDetail Detail { get; }

        public static CloseTabDetailMessage CloseAll()
        {
            return new CloseTabDetailMessage();
        }
        public static CloseTabDetailMessage CloseTab(ITabDetail detail)
        {
            return new CloseTabDetailMessage(detail);
        }
    }
}
