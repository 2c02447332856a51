/*
 * Holds an editable label and an arbitrary value for display. Both setters go through SetProperty,
 * while the constructor writes the fields directly without calling it.
 */
using System.Runtime.CompilerServices;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Infrastructure.ViewModels.Common;

public class LabelValueViewModel : ViewModelBase
{
    private string _label;
    private object _value;

    public LabelValueViewModel(string label, object value)
    {
        _label = label;
        _value = value;
    }

    public string Label
    {
        get => _label;
        set => SetProperty(ref _label, value);
    }
    public object Value
    {
        get => _value;
        set => SetProperty(ref _value, value);
    }
}
