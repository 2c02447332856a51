/*
 * Messenger payloads for opening and closing tab detail content. They can only be built through
 * their static factories, because the constructors are private.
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

        public static OpenTabDetailMessage OpenTab(ITabDetail detail) => new OpenTabDetailMessage(detail);
    }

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

        /// <summary>
        /// CloseAll leaves Detail null, while CloseTab names the single detail to close.
        /// </summary>
        public static CloseTabDetailMessage CloseAll() => new CloseTabDetailMessage();
        public static CloseTabDetailMessage CloseTab(ITabDetail detail) => new CloseTabDetailMessage(detail);
    }
}
