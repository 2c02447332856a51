/*
 * Wraps a tab detail in a message that the messenger publishes to ask for that detail to be opened
 * as a tab.
 */
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Models;

namespace Pelravel.Responder.App.ViewModels.Cad.Monitor.Messages;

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
