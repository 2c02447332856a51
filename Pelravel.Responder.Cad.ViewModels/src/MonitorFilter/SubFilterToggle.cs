namespace Pelravel.Responder.Cad.ViewModels.MonitorFilter;

using Infrastructure.Util.Extensions;

/// <summary>
/// Adds an immutable payload, such as an icon, to a toggle.
/// </summary>
public class SubFilterToggle<T> : SubFilterToggle
{
    public SubFilterToggle(string label, T value, bool isSelected = true) : base(label, isSelected)
    {
        Value = value;
    }

    public T Value { get; }
}

/// <summary>
/// Labeled on/off filter. The public setter raises FilterChanged, while UpdateSelectedWithoutRaise
/// raises only the property change so that a parent can batch many updates.
/// </summary>
public class SubFilterToggle : BaseCadMonitorFilter
{
    /// <summary>
    /// Parent filters read this through IsSelected and subscribe to FilterChanged to react to user
    /// toggling.
    /// </summary>
    private bool _isSelected;

    public SubFilterToggle(string label, bool isSelected = true)
    {
        Label = label;
        _isSelected = isSelected;
    }

    public string Label { get; }

    public bool IsSelected
    {
        get => _isSelected;
        set => SetFilterProperty(ref _isSelected, value);
    }

    public void UpdateSelectedWithoutRaise(bool selected)
    {
        SetProperty(ref _isSelected, selected, nameof(IsSelected));
    }
}
