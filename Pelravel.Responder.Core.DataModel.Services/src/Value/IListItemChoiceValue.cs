/*
 * A selectable list item choice that also serves as a label, with a validity flag and an event
 * when validity changes.
 */
using Pelravel.Responder.Infrastructure.Util.Text;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Value;

public interface IListItemChoiceValue : IDynamicLabel, IDisposable
{
	event EventHandler? ValidityChanged;

	bool IsValidValue { get; }

	string? Id { get; }
}
