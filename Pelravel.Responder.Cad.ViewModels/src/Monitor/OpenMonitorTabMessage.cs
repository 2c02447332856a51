/*
 * Message asking for a monitor tab to be opened by its type, which Create limits to
 * BaseMonitorTabViewModel subclasses.
 */
using System;

namespace Pelravel.Responder.Cad.ViewModels.Monitor
{
    public class OpenMonitorTabMessage
    {
        private OpenMonitorTabMessage(Type tabType)
        {
            TabType = tabType;
        }

        public Type TabType { get; }

        public static OpenMonitorTabMessage Create<T>() where T : BaseMonitorTabViewModel => new OpenMonitorTabMessage(typeof(T));
    }
}
