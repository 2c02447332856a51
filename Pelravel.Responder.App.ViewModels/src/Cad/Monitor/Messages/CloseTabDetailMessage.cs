/*
 * Describes which open tab details should close: a message built with no detail and no type closes
 * every tab, one built with an instance closes that exact object, and one built with a type closes
 * every detail of that type.
 */
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Models;

namespace Pelravel.Responder.App.ViewModels.Cad.Monitor.Messages;

public class CloseTabDetailMessage
{
    private CloseTabDetailMessage()
    {
    }

    private CloseTabDetailMessage(ITabDetail detail)
    {
        Detail = detail;
    }

    private CloseTabDetailMessage(Type detailType)
    {
        DetailType = detailType;
    }

    private ITabDetail? Detail { get; }
    private Type? DetailType { get; }

    /// <summary>
    /// Details are compared by reference, so an equal but distinct detail object stays open; a type
    /// match also covers subclasses.
    /// </summary>
    public bool ShouldCloseTab(ITabDetail tabDetail)
    {
        return IsCloseAll || ReferenceEquals(tabDetail, Detail) ||
               DetailType != null && DetailType.IsInstanceOfType(tabDetail);
    }

    private bool IsCloseAll => Detail == null && DetailType == null;

    public static CloseTabDetailMessage CloseAll()
    {
        return new CloseTabDetailMessage();
    }

    public static CloseTabDetailMessage CloseTab(ITabDetail detail)
    {
        return new CloseTabDetailMessage(detail);
    }

    public static CloseTabDetailMessage CloseTab<TDetail>() where TDetail : ITabDetail
    {
        return new CloseTabDetailMessage(typeof(TDetail));
    }
}
