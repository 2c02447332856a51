/*
 * Gives address input tabs their shared behaviour: a fixed label, icon and ordering index, the
 * shared value received in Initialize, and selection tracking. Every hook the dialog calls is a
 * no-op here, and subclasses override only the ones they need.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public abstract class AddressFieldInputViewModelBase
    : BaseViewModel, IDestructible, IAddressFieldInputViewModel
{
    private AddressFieldValueViewModel _value;
    private bool _isSelected;

    protected AddressFieldInputViewModelBase(string label, string icon, int index)
    {
        Label = label;
        Icon = icon;
        Index = index;
    }

    public string Label { get; }
    public string Icon { get; }
    public int Index { get; }

    /// <summary>
    /// Set only through Initialize, which the dialog calls once in OnShown with its shared value.
    /// </summary>
    public AddressFieldValueViewModel Value
    {
        get => _value;
        private set => SetProperty(ref _value, value);
    }

    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            // The hook fires only when SetProperty reports a real change, so setting the same
            // selection again does nothing.
            if (SetProperty(ref _isSelected, value))
            {
                OnIsSelectedChanged();
            }
        }
    }

    public virtual void Initialize(AddressFieldValueViewModel value, AddressFieldDialogParameter parameter)
    {
        Value = value;
    }

    public virtual void ValueCleared()
    {
    }

    public virtual void SettingCurrentLocation()
    {
    }

    protected virtual void OnIsSelectedChanged()
    {
    }

    public virtual void Destroy()
    {
    }
}
