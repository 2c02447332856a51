/*
 * Presents one list item choice value for selection and filtering. It forwards the value's
 * validity and value change events as its own ValidityChanged and LabelChanged, and treats two
 * instances as equal when their choice values share an Id.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;

public class ListItemChoiceViewModel : ViewModelBase, IFilterable
{
    /// <summary>
    /// These are public delegate fields rather than events, so any holder can assign or invoke them
    /// directly.
    /// </summary>
    public System.EventHandler ValidityChanged;
    public System.EventHandler LabelChanged;

    public ListItemChoiceViewModel(IListItemChoiceValue item)
    {
        ChoiceValue = item;
        ChoiceValue.ValidityChanged += ChoiceValueOnValidityChanged;
        ChoiceValue.ValueChanged += FormTitleOnValueChanged;
    }

    public string Label => ChoiceValue.Value;
    public string Id => ChoiceValue.Id;

    public IListItemChoiceValue ChoiceValue { get; }

    public override string ToString()
    {
        return Label;
    }

    /// <summary>
    /// An invalid value never matches. For a valid value, a null or empty filter matches, and any
    /// other filter is checked against the label with ContainsFilterText.
    /// </summary>
    public bool ContainsText(string filterText) =>
        ChoiceValue.IsValidValue &&
        (string.IsNullOrEmpty(filterText) || Label.ContainsFilterText(filterText));
    
    private void ChoiceValueOnValidityChanged(object sender, System.EventArgs e)
        => ValidityChanged?.Invoke(this, System.EventArgs.Empty);
    
    private void FormTitleOnValueChanged(object sender, System.EventArgs e)
    {
        LabelChanged?.Invoke(this, System.EventArgs.Empty);
        // Label reads through to the choice value, so raising PropertyChanged is what makes
        // bindings pick up the new text.
        RaisePropertyChanged(nameof(Label));
    }

    public void Destroy()
    {
        ChoiceValue.ValueChanged -= FormTitleOnValueChanged;
        ChoiceValue.ValidityChanged -= ChoiceValueOnValidityChanged;
    }

    protected bool Equals(ListItemChoiceViewModel other)
    {
        // Equality compares Id only, which matches the Id-based GetHashCode below.
        return ChoiceValue.Id == other.ChoiceValue.Id;
    }

    public override bool Equals(object obj)
    {
        if (obj is null) return false;
        if (ReferenceEquals(this, obj)) return true;
        if (obj.GetType() != GetType()) return false;
        return Equals((ListItemChoiceViewModel)obj);
    }

    public override int GetHashCode()
    {
        // A null Id hashes to 0, and two instances with null Ids also compare equal because null
        // == null is true.
        if (ChoiceValue?.Id is null) return 0;
        return ChoiceValue.Id.GetHashCode();
    }
}
