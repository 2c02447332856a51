/*
 * Label-and-value fields for read-only display, shown only when the value holds text. A generic
 * variant formats a typed value once through a converter, and a label-only variant is always
 * shown.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System;

namespace Pelravel.Responder.Infrastructure.ViewModels.Fields;

public class DisplayFieldViewModel<T>:DisplayFieldViewModel
{
    /// <summary>
    /// The converter runs only here, so later changes to the source value are not reflected.
    /// </summary>
    public DisplayFieldViewModel(string label, T value, Func<T, string> valueConverter) :
        base(label, valueConverter(value), false)
    {
    }
}

public class LabelOnlyDisplayViewModel : DisplayFieldViewModel
{
    public LabelOnlyDisplayViewModel(string label) : base(label, string.Empty)
    {
    }

    /// <summary>
    /// Overrides the blank-value rule, because this field's value is always empty.
    /// </summary>
    public override bool IsVisible => true;
}

public class DisplayFieldViewModel : BaseViewModel
{
    private string _value;
    private bool _isIndented;

    public DisplayFieldViewModel(string label, string value, bool isIndented = false)
    {
        Label = label;
        Value = value;
        IsIndented = isIndented;
    }

    public string Label { get; }

    public string Value
    {
        get => _value;
        protected set
        {
            // IsVisible depends on Value, so its change is raised as well, but only when Value
            // actually changed.
            if (SetProperty(ref _value, value))
            {
                RaisePropertyChanged(nameof(IsVisible));
            }
        }
    }

    public bool IsIndented
    {
        get => _isIndented;
        set => SetProperty(ref _isIndented, value);
    }

    /// <summary>
    /// Null, empty or whitespace-only values hide the field.
    /// </summary>
    public virtual bool IsVisible => !string.IsNullOrWhiteSpace(Value);
}
