/*
 * A labelled selection toggle, with a generic variant that also carries a value; changing
 * IsSelected announces a filter change.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Cad.Monitor.Filter;

public class SubFilterToggle<T>(
    ILogger<SubFilterToggle<T>> logger,
    IUiContext uiContext,
    string label,
    T value,
    bool isSelected = true
) : SubFilterToggle(logger, uiContext, label, isSelected)
{
    public T Value { get; } = value;
}

public class SubFilterToggle(ILogger<SubFilterToggle> logger, IUiContext uiContext, string label, bool isSelected = true)
    : BaseCadMonitorFilter(logger, uiContext)
{
    private bool _isSelected = isSelected;

    public string Label { get; } = label;

    public bool IsSelected
    {
        get => _isSelected;
        // This goes through SetFilterProperty, so a real change raises FilterChanged with both
        // flags false.
        set => SetFilterProperty(ref _isSelected, value);
    }

    public void UpdateSelectedWithoutRaise(bool selected)
    {
        // Raises only the property change, so a caller can set many toggles and report once.
        SetProperty(ref _isSelected, selected, nameof(IsSelected));
    }
}
