/*
 * Represents a labelled choice from a list, identified by Id. It exposes whether the value is
 * valid and an event for when that validity changes.
 */
using Pelravel.Responder.Infrastructure.Util.Text;
using System;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Value;

public interface IListItemChoiceValue : IDynamicLabel, IDisposable
{
	bool IsValidValue { get; }
	string Id { get; }
	event EventHandler ValidityChanged;
}
