/*
 * One entry of a list field: a sealable composite field with an optional title and subtitle, a
 * list of associations, and a way to delete the item that raises DeleteRequested.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.Util.Text;
using System;
using System.Runtime.CompilerServices;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

/// <summary>
/// List item.
/// </summary>
public interface IListFieldItem : ICompositeField, IIsSealable
{
	event EventHandler? DeleteRequested;

	IDynamicLabel? Title { get; }

	IDynamicLabel? Subtitle { get; }

	IReadOnlyList<IListItemAssociation> Associations { get; }

	void Delete();
}
