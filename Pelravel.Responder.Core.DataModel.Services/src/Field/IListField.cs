/*
 * Repeating list field: a composite node whose children are list items, with the item types it is
 * configured for, label templates for items and the form title, and a method that adds items.
 * Additions and removals are reported through events. Entity data can be copied into it (IEntitySink).
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.Util.Text;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

/// <summary>
/// List.
/// </summary>
public interface IListField : IField, ICompositeNode<IListFieldItem>, IEntitySink
{
	/// <summary>
	/// The item argument is declared nullable, so handlers must tolerate null.
	/// </summary>
	event EventHandler<IListFieldItem?>? ItemAdded;

	/// <summary>
	/// The item argument is declared nullable here too, so handlers must check it.
	/// </summary>
	event EventHandler<IListFieldItem?>? ItemRemoved;

	/// <summary>
	/// Gets the configured <see cref="IListFieldItemTypes"/> for the children added to the list.
	/// </summary>
	/// <returns>List up <see cref="IListFieldItemType"/> objects representing the types configured in form.</returns>
	IListFieldItemTypes? ItemTypes { get; }

	/// <summary>
	/// Gets the <see cref="IListFieldItem"/> contained by this field.
	/// </summary>
	/// <returns>A list of <see cref="IListFieldItem"/> objects contained by this field in the order the should appear.</returns>
	IReadOnlyList<IListFieldItem> Contents { get; }

	/// <summary>
	/// Gets the template to use for generating the label of list items.
	/// </summary>
	IDynamicLabel? ItemLabel { get; }

	/// <summary>
	/// Optional label template for the form title, kept separate from ItemLabel.
	/// </summary>
	IDynamicLabel? FormTitle { get; }

	/// <summary>
	/// Add a new item to this list of the specified type.
	/// </summary>
	/// <param name="itemType">The type of item to add.</param>
	/// <returns>The <see cref="IListFieldItem"/> that was added, or <c>null</c> if no item was added.</returns>
	IListFieldItem? AddNewItem(IListFieldItemType? itemType = null);
}
