/*
 * Message asking for a monitor tab to be opened, identified by its type. The private constructor
 * means only Create builds it, and Create limits the type to BaseMonitorTabViewModel or a
 * subclass.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Base;

namespace Pelravel.Responder.App.ViewModels.Cad.Monitor.Messages;

[ExcludeFromCodeCoverage(Justification = "Currently just a message holder")]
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
