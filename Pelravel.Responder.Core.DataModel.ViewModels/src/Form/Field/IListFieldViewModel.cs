/*
 * Describes a list field that holds a fixed, ordered collection of child item view models plus a
 * set of item types. Running AddNewCommand with one of those types as its parameter adds a new
 * item, and HasItems follows whether Items is empty. The collection instance never changes after
 * initialization, so bindings can subscribe to it once.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Infrastructure.Util.Collections;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public interface IListFieldViewModel : IFieldCollectionViewModel
{
    /// <summary>
    /// List of one or more item types (UI elements), each of which can be dynamically added
    /// to the list's [ListFieldItem] collection by calling [AddNewCommand].
    /// </summary>
    IReadOnlyList<IListFieldItemType> ItemTypes { get; }

    /// <summary>
    /// Collection of zero or more child fields.
    /// The underlying ObservableCollection of this field does not change after initialization.
    /// </summary>
    OrderedObservableCollection<ListFieldItemViewModel> Items { get; }

    /// <summary>
    /// True if <see cref="Items" /> contains at least one item.
    /// </summary>
    bool HasItems { get; }

    /// <summary>
    /// Invokable command for adding child fields to this list.
    /// Takes a list item type instance as a command parameter value.
    /// </summary>
    ICommand AddNewCommand { get; }

    /// <summary>
    /// UI label for this list field's action to add new items / new item button label.
    /// </summary>
    string AddNewItemLabel { get; }
}
