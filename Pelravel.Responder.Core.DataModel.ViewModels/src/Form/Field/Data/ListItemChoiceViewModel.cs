/*
 * Exposes a list-item choice value by id and label for filtering and matching. It relays the
 * value's validity and value changes as its own notifications. A label change also raises a
 * property change so bound views refresh. Equality and hashing use only the id, so two instances
 * wrapping different values with the same id compare equal. Destroy detaches from the value's
 * events.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;

/// <summary>
/// Presents a form list's list into a format suitable for simple consumption by external
/// m:n mapping code.
///
/// This code does not alter the user-generated order of input lists.
/// </summary>
public class ListItemChoiceViewModel : BaseViewModel, IFilterable
{
    public EventHandler? ValidityChanged;
    public EventHandler? LabelChanged;

    public ListItemChoiceViewModel(IListItemChoiceValue item)
    {
        ChoiceValue = item;
        ChoiceValue.ValidityChanged += ChoiceValueOnValidityChanged;
        ChoiceValue.ValueChanged += FormTitleOnValueChanged;
    }

    public string Label => ChoiceValue.Value;
    public string Id => ChoiceValue.Id;
    public IListItemChoiceValue ChoiceValue { get; }
    public override string ToString() => Label;

    public bool ContainsText(string filterText)
    {
        // Invalid choices never match, even for an empty filter; a null or empty filter matches
        // every valid choice.
        return ChoiceValue.IsValidValue && (string.IsNullOrEmpty(filterText) ||
                                            FilterUtil.ContainsFilterText(Label, filterText));
    }

    private void ChoiceValueOnValidityChanged(object? sender, EventArgs e)
    {
        ValidityChanged?.Invoke(this, EventArgs.Empty);
    }

    private void FormTitleOnValueChanged(object? sender, EventArgs e)
    {
        LabelChanged?.Invoke(this, EventArgs.Empty);
        // Raised after the LabelChanged delegate so both direct listeners and bindings see the new
        // text.
        RaisePropertyChanged(nameof(Label));
    }

    public void Destroy()
    {
        ChoiceValue.ValueChanged -= FormTitleOnValueChanged;
        ChoiceValue.ValidityChanged -= ChoiceValueOnValidityChanged;
    }

    protected bool Equals(ListItemChoiceViewModel other)
    {
        return ChoiceValue.Id == other.ChoiceValue.Id;
    }

    public override bool Equals(object? obj)
    {
        if (obj == null) return false;
        if (ReferenceEquals(this, obj)) return true;
        // Exact type comparison means a subclass instance never equals a base instance with the
        // same id.
        if (obj.GetType() != GetType()) return false;
        return Equals((ListItemChoiceViewModel)obj);
    }

    public override int GetHashCode()
    {
        // A null id hashes to 0, matching Equals, where two null ids compare equal.
        return ChoiceValue?.Id?.GetHashCode() ?? 0;
    }
}
