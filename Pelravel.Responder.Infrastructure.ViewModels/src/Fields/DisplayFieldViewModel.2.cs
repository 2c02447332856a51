/*
 * Label and value pair for display, where Label is fixed and Value stays settable through
 * SetProperty. The generic form converts its typed value to a string once, through valueConverter,
 * during construction, so later changes to the source value are not reflected.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Infrastructure.ViewModels.Fields;

public class DisplayFieldViewModel<T> : DisplayFieldViewModel
{
    public DisplayFieldViewModel(string label, T value, Func<T, string> valueConverter) : base(
        label,
        valueConverter.Invoke(value))
    {
    }
}

public class DisplayFieldViewModel : ViewModelBase
{
    private string _value;

    public DisplayFieldViewModel(string label, string value)
    {
        Label = label;
        Value = value;
    }

    public string Label { get; }

    public string Value
    {
        get => _value;
        set => SetProperty(ref _value, value);
    }
}
