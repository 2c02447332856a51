/*
 * Message naming the monitor tab type to open; the constraint allows only BaseMonitorTabViewModel
 * subclasses.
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
        public static OpenMonitorTabMessage Create<T>() where T : BaseMonitorTabViewModel
        {
            return new OpenMonitorTabMessage(typeof(T));
        }
    }
}
