/*
 * Publishes section-added and section-removed messages through the UI context's messenger, filling
 * them from list view models.
 */
namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Messages;

using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

public static class MessageExtensions
{
    public static void RaiseSectionAdded(this IUiContext context, ListFieldViewModel parent, string id)
    {
        // A null parent or field yields a message with a null root node instead of throwing.
        context.Messenger.Publish(new FormSectionAddedMessage(parent?.Field?.RootNode, id));
    }

    public static void RaiseSectionRemoved(this IUiContext context, ListFieldItemViewModel field, string siblingId = null)
    {
        context.Messenger.Publish(new FormSectionRemovedMessage(field.Field?.RootNode, field.Parent?.ID, field.ID, siblingId));
    }
}
