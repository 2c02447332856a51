/*
 * Publishes the section messages through the context's messenger. A null parent, Field or Parent
 * produces a null root node or parent id instead of an exception, but the removed item itself must
 * not be null.
 */
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Messages
{
	public static class MessageExtensions
	{
		public static void RaiseSectionAdded(this IUiContext context, ListFieldViewModel parent, string id)
		{
			context.Messenger.Publish(new FormSectionAddedMessage(parent?.Field?.RootNode, id));
		}

		public static void RaiseSectionRemoved(this IUiContext context, ListFieldItemViewModel field)
		{
			context.Messenger.Publish(new FormSectionRemovedMessage(field.Field?.RootNode, field.Parent?.ID, field.ID));
		}
	}
}
