/*
 * Holds the current text of a dynamic label for binding. It refreshes that text on the UI
 * dispatcher whenever the label raises ValueChanged, and invokes an optional callback only when
 * the text actually changes.
 */
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;

public class DynamicLabelViewModel : ViewModelBase, IDestructible
{
    private readonly IUiContext _uiContext;
    private readonly IDynamicLabel _dynamicLabel;
    private Action _onChangeAction;
    private string _label;

    public DynamicLabelViewModel(IUiContext uiContext, IDynamicLabel dynamicLabel, Action onChangeAction = null)
    {
        _uiContext = uiContext;
        _dynamicLabel = dynamicLabel;
        _onChangeAction = onChangeAction;
        _dynamicLabel.ValueChanged += DynamicLabelOnValueChanged;
        UpdateValue();
    }

    public string Label
    {
        get => _label;
        private set
        {
            // SetProperty reports whether the stored value changed, so the callback is skipped
            // when the label text is the same.
            if (SetProperty(ref _label, value))
                _onChangeAction?.Invoke();
        }
    }

    /// <summary>
    /// The update is queued through the dispatcher, so Label and its change notification are set
    /// there rather than on the thread that raised the event.
    /// </summary>
    private void DynamicLabelOnValueChanged(object sender, EventArgs e) => _uiContext.DispatchService.InvokeAsync(UpdateValue);
    private void UpdateValue() => Label = _dynamicLabel.Value;

    public void Destroy()
    {
        _dynamicLabel.ValueChanged -= DynamicLabelOnValueChanged;
        // Clearing the callback keeps an update that is already queued from invoking it after
        // Destroy.
        _onChangeAction = null;
    }
}
