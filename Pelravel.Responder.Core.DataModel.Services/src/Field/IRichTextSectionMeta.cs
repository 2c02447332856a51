/*
 * Metadata for a rich text section: title, creation and update times, permissions to edit, delete
 * and change type, a narrative type ID, and an update event.
 */
using Pelravel.Responder.Infrastructure.Util.Text;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

public interface IRichTextSectionMeta
{
	event EventHandler? Updated;

	IDynamicLabel? DisplayTitle { get; }

	DateTimeOffset? WhenCreated { get; }

	DateTimeOffset? WhenUpdated { get; }

	bool CanEdit { get; }

	bool CanDelete { get; }

	bool CanUpdateType { get; }

	string? NarrativeTypeId { get; }
}
