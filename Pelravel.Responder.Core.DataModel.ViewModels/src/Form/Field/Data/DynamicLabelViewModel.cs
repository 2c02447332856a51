/*
 * Keeps a bindable label in step with an IDynamicLabel. The constructor subscribes to ValueChanged
 * and reads the current value once. Later changes are sent through the UI dispatch service before
 * they are assigned. The optional callback runs only when the assigned text actually differs from
 * the old text. Destroy detaches the handler and drops the callback, so the instance stops
 * reacting.
 */
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;

/// <summary>
/// Encapsulates logic to dynamically generate text labels. <see cref="Label"/> will automatically update w/ any changes to the
/// underlying dynamic text label. Optionally includes an <see cref="onChangeAction"/> that can be injected upon object construction.
///
/// See <see cref="IDynamicLabel"/> for additinoal details.
/// </summary>
public class DynamicLabelViewModel : BaseViewModel,
    IDestructible
{
    private readonly IUiContext _uiContext;
    private string? _label;

    private readonly IDynamicLabel _dynamicLabel;
    private Action? _onChangeAction;

    public DynamicLabelViewModel(IUiContext uiContext, IDynamicLabel dynamicLabel, Action? onChangeAction = null)
    {
        _uiContext = uiContext;
        _dynamicLabel = dynamicLabel;
        _onChangeAction = onChangeAction;
        _dynamicLabel.ValueChanged += DynamicLabelOnValueChanged;
        // Reads the value now so Label is filled before any change event arrives.
        UpdateValue();
    }

    public string? Label
    {
        get => _label;
        private set
        {
            // SetProperty returns false when the new text equals the old one, so an unchanged
            // value never triggers the callback.
            if (SetProperty(ref _label, value, nameof(Label)))
            {
                _onChangeAction?.Invoke();
            }
        }
    }

    private void DynamicLabelOnValueChanged(object? sender, EventArgs e)
    {
        // The returned task is discarded, so the label is updated later on the UI dispatcher
        // rather than on the raising thread.
        _ = _uiContext.DispatchService.InvokeAsync(UpdateValue);
    }

    private void UpdateValue()
    {
        Label = _dynamicLabel.Value;
    }

    public void Destroy()
    {
        _dynamicLabel.ValueChanged -= DynamicLabelOnValueChanged;
        _onChangeAction = null;
    }
}
